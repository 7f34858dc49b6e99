using Microsoft.Win32;

namespace HardwareInfo.Utils
{
    public static class RegistryHelper
    {
        /// <summary>
        /// A string value under HKLM; empty when the key or the value is absent.
        /// </summary>
        public static string HklmRead(string valueName, string keyPath)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                return key?.GetValue(valueName) as string ?? string.Empty;
            }
        }
    }
}
