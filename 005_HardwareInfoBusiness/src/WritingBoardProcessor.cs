/*
 * Asks the writing-board app for its state by starting it with -checkstate and the quoted path of
 * this executable. The launch target is read from the registry, and the arguments are logged
 * first.
 */
using HardwareInfo.Utils;
using Sytazo.IO;
using Application = System.Windows.Forms.Application;

namespace HardwareInfo.Business
{
    public static class WritingboardProcessor
    {
        // 写板包名
        private const string WritingBoard = "com.sytazo.sollevo.writing";
        // 安装包注册表路径
        public const string AppManager = @"SOFTWARE\SOLLEVO\AppManager";
        /// <summary>
        /// 询问写板状态
        /// </summary>
        public static void SendMsgToWritingBoard()
        {
            var args = $@"-checkstate -path ""{Application.ExecutablePath}""";
            Log.Info(args);
            CommonSetup.TryToOpenProcess(RegistryHelper.HklmRead(WritingBoard, AppManager), args);
        }
    }
}
