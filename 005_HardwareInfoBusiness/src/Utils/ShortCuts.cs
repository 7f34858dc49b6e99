/*
 * Simulates Page Up and Page Down as a full press and release through keybd_event.
 */
using System.Runtime.InteropServices;

namespace HardwareInfo.Utils
{
    /// <summary>
    /// Key presses sent to the window in front (user32).
    /// </summary>
    public static class ShortCuts
    {
        private const byte VkPageUp = 0x21;
        private const byte VkPageDown = 0x22;
        /// <summary>
        /// KEYEVENTF_KEYUP; a flags value of 0 means key down.
        /// </summary>
        private const uint KeyEventKeyUp = 0x0002;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte key, byte scan, uint flags, System.UIntPtr extraInfo);

        public static void PressPageDown() => Press(VkPageDown);

        public static void PressPageUp() => Press(VkPageUp);

        private static void Press(byte key)
        {
            // Key down, then key up. Without the second call, the key would stay held for the
            // window that receives it.
            keybd_event(key, 0, 0, System.UIntPtr.Zero);
            keybd_event(key, 0, KeyEventKeyUp, System.UIntPtr.Zero);
        }
    }
}
