using System;
using Microsoft.Win32;

namespace SOLLEVO.InfoCollection.Utils
{
    public class RegistryUtility
    {
        public static T Read<T>(RegistryHive registryHive, RegistryView registryView, string regPath, string regKey, T defaultValue)
        {
            if (string.IsNullOrEmpty(regPath))
            {
                throw new ArgumentException("regPath");
            }
            if (string.IsNullOrEmpty(regKey))
            {
                throw new ArgumentException("regKey");
            }
            try
            {
                using (var rootKey = RegistryKey.OpenBaseKey(registryHive, registryView))
                {
                    using (var subKey = rootKey.OpenSubKey(regPath))
                    {
                        if (subKey == null || subKey.GetValue(regKey) == null)
                        {
                            return defaultValue;
                        }
                        return (T)subKey.GetValue(regKey);
                    }
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// read local machine 32 view registry.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="regPath"></param>
        /// <param name="regKey"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T Read<T>(string regPath, string regKey, T defaultValue)
        {
            if (string.IsNullOrEmpty(regPath))
            {
                throw new ArgumentException("regPath");
            }
            if (string.IsNullOrEmpty(regKey))
            {
                throw new ArgumentException("regKey");
            }
            return Read(RegistryHive.LocalMachine, RegistryView.Registry32, regPath, regKey, defaultValue);
        }

        public static bool CheckKeyIsExist(RegistryHive registryHive, RegistryView registryView, string keyName, string registryKeyPath)
        {
            if (string.IsNullOrEmpty(keyName))
            {
                throw new ArgumentException("keyName");
            }
            if (string.IsNullOrEmpty(registryKeyPath))
            {
                throw new ArgumentException("registryKeyPath");
            }
            try
            {
                using (var rootKey = RegistryKey.OpenBaseKey(registryHive, registryView))
                {
                    using (var subKey = rootKey.OpenSubKey(registryKeyPath))
                    {
                        return subKey?.GetValue(keyName) != null;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool CheckKeyIsExist(string registryKeyPath, string keyName)
        {
            if (string.IsNullOrEmpty(keyName))
            {
                throw new ArgumentException("keyName");
            }
            if (string.IsNullOrEmpty(registryKeyPath))
            {
                throw new ArgumentException("registryKeyPath");
            }
            return CheckKeyIsExist(RegistryHive.LocalMachine, RegistryView.Registry32, keyName, registryKeyPath);
        }
    }
}
