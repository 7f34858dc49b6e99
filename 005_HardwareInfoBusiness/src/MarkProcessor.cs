/*
 * Passes a pen key to the app registered for the Mark package by starting that app with arguments.
 */
using HardwareInfo.Utils;
using Sytazo.IO;
using Application = System.Windows.Forms.Application;

namespace HardwareInfo.Business
{
    public static class MarkProcessor
    {
        // 冻屏批注包名
        private const string Mark = "com.sytazo.sollevo.writing.mark";

        /// <summary>
        /// 向批注发送笔的按键
        /// </summary>
        public static void SendPenMsgToMark(string key)
        {
            var args = $@"-smartpen {key} -path ""{Application.ExecutablePath}""";
            Log.Info(args);
            // With no registry entry the path is empty, so the start fails and is only logged.
            CommonSetup.TryToOpenProcess(RegistryHelper.HklmRead(Mark, WritingboardProcessor.AppManager), args);
        }
    }
}
