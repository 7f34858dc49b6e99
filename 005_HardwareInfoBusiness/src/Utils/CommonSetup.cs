using System;
using System.Diagnostics;
using Sytazo.IO;

namespace HardwareInfo.Utils
{
    public static class CommonSetup
    {
        /// <summary>
        /// Starts the program with the arguments. A failure is logged, not thrown.
        /// </summary>
        public static void TryToOpenProcess(string path, string arguments)
        {
            try
            {
                Log.Info($"启动进程：{path} {arguments}");
                Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false })?.Dispose();
            }
            catch (Exception e)
            {
                Log.Error($"启动进程失败：{path}", e);
            }
        }
    }
}
