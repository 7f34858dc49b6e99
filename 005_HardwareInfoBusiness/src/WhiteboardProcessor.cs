/*
 * Launches the whiteboard app with a smart-pen command and this executable's path. If no window is
 * found by the whiteboard user-data value, any running WhiteBoard process is killed before the
 * start. The launch target is then read from the registry and started on a pool thread.
 */
using System;
using HardwareInfo.Utils;
using Sytazo.IO;
using Application = System.Windows.Forms.Application;

namespace HardwareInfo.Business
{
    public static class WhiteboardProcessor
    {
        private const string SmartPenHeader = @"-smartpen";
        private const string Whiteboard = "com.sytazo.sollevo.writing.whiteboard";
        private const int WhiteboardWindowUserData = 1000001;
        public const string WhiteboardName = "WhiteBoard";
        public const string AppManager = @"SOFTWARE\SOLLEVO\AppManager";
        // 是否已启动白板窗口化
        private static bool IsWhiteboardWindowShowed => WindowUtil.FindWindow(WhiteboardWindowUserData) != IntPtr.Zero;

        public static async void SendMessageToWhiteBoard(string arguments)
        {
            // For arguments "s" this builds -smartpen s -path "<path of this exe>", with the path
            // quoted so spaces in it survive.
            var args = $@"{SmartPenHeader} {arguments} -path ""{Application.ExecutablePath}""";
            if (!IsWhiteboardWindowShowed)
            {
                WindowUtil.KillProcessByName(WhiteboardName);
            }

            Log.Info("begin to open whiteboard");
            var processName = RegistryHelper.HklmRead(Whiteboard, AppManager);
            // The start runs on a pool thread, and because the method is async void the caller
            // regains control at this await.
            await System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                CommonSetup.TryToOpenProcess(processName, args);
            });
            Log.Info("succeed to open whiteboard");
        }
    }
}
