/*
 * Passes a pen click key to the app registered for the ScreenMirror package by starting that app
 * with arguments.
 */
using HardwareInfo.Utils;
using Sytazo.IO;
using Application = System.Windows.Forms.Application;

namespace HardwareInfo.Business
{
    public static class ScreenMirrorProcessor
    {
        // 传屏客户端包名
        private const string ScreenMirror = "com.sytazo.sollevo.screenmirror";

        /// <summary>
        /// 向传屏客户端发送笔的按键
        /// </summary>
        public static void SendClickMessageToScreenMirror(string key)
        {
            // The quotes keep an executable path that contains spaces as a single argument.
            var args = $@"-click {key} -path ""{Application.ExecutablePath}""";
            Log.Info(args);
            CommonSetup.TryToOpenProcess(RegistryHelper.HklmRead(ScreenMirror, WritingboardProcessor.AppManager), args);
        }
    }
}
