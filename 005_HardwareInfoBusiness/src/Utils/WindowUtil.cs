using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace HardwareInfo.Utils
{
    /// <summary>
    /// Window look-ups on the Windows desktop (user32).
    /// </summary>
    public static class WindowUtil
    {
        private const int GwlUserData = -21;

        private delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr(IntPtr hwnd, int index);

        /// <summary>The window on top of the desktop, the one the user works in.</summary>
        public static IntPtr GetTopWindow() => GetForegroundWindow();

        /// <summary>The first top-level window whose user data is that value, else IntPtr.Zero.</summary>
        public static IntPtr FindWindow(int userData)
        {
            var found = IntPtr.Zero;
            EnumWindows((hwnd, _) =>
            {
                if (GetWindowLongPtr(hwnd, GwlUserData).ToInt64() != userData) return true;
                found = hwnd;
                return false;
            }, IntPtr.Zero);
            return found;
        }

        public static void KillProcessByName(string name)
        {
            foreach (var process in Process.GetProcessesByName(name))
            {
                using (process)
                {
                    process.Kill();
                }
            }
        }
    }
}
