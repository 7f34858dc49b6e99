/*
 * Finds the name of the process that owns a window handle, by default the foreground window, and
 * gives empty text when no live process owns it.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace HardwareInfo.Utils
{
    public static class ForegroundWindow
    {
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint processId);

        /// <summary>The name of the process that owns the window, empty when there is none.</summary>
        public static string GetProcessName(IntPtr hwnd)
        {
            GetWindowThreadProcessId(hwnd, out var processId);
            // An id of 0 is not looked up; it gives empty text directly.
            if (processId == 0) return string.Empty;
            try
            {
                using (var process = Process.GetProcessById((int)processId))
                {
                    return process.ProcessName;
                }
            }
            catch (ArgumentException)
            {
                // The process can exit between the two calls, and GetProcessById then throws
                // ArgumentException; that case also gives empty text.
                return string.Empty;
            }
        }

        public static string CurrentProcessName => GetProcessName(WindowUtil.GetTopWindow());
    }
}
