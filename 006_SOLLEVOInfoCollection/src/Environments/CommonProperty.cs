using SOLLEVO.InfoCollection.Analysis;
using Newtonsoft.Json;
using System;

namespace SOLLEVO.InfoCollection.Environments
{
    [Serializable]
    class CommonProperty
    {
        private static CommonProperty _commonProperty;
        private static readonly object LockObj = new object();

        [JsonProperty("$appId")]
        public string FridayId { get; set; }

        [JsonProperty("$ver")]
        public string DataVersion { get; set; }

        [JsonProperty("$tid")]
        public string Tid { get; set; }

        [JsonProperty("app_name")]
        public string AppName { get; set; }

        [JsonProperty("app_version")]
        public string AppVersion { get; set; }

        [JsonProperty("sdk_version")]
        public string SdkVersion { get; set; }

        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("PC_SN")]
        public string PcSerialNumber { get; set; }

        [JsonProperty("res")]
        public string Resolution { get; set; }

        [JsonProperty("dpi")]
        public string Dpi { get; set; }

        [JsonProperty("PC_DISKSPACE")]
        public string DiskSize { get; set; }
        [JsonProperty("PC_MEMORY")]
        public string RamSize { get; set; }

        [JsonProperty("mac")]
        public string Mac { get; set; }

        [JsonProperty("PC_CPU")]
        public string Cpu { get; set; }

        [JsonProperty("screen_size")]
        public string ScreenSize { get; set; }

        [JsonProperty("screen_type")]
        public string ScreenType { get; set; }

        [JsonProperty("PC_DISPLAYCARD")]
        public string GraphicsCard { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("os_version")]
        public string OsVersion { get; set; }

        [JsonProperty("OS_LANGUAGE")]
        public string Language { get; set; }
        [JsonProperty("rom_version")]
        public string AndroidRomVersion { get; set; }

        [JsonProperty("network_type")]
        public string NetworkType { get; set; }

        public CommonProperty()
        {
        }

        public CommonProperty(CollectionInitInfo info)
        {
            FridayId = info.FridayAppId;
            DataVersion = "2.0.1";
            Tid = info.UserId;
            AppName = AssemblyAnalysis.GetAppName();
            AppVersion = AssemblyAnalysis.GetAppVersion();
            SdkVersion = AssemblyAnalysis.GetSdkVersion();
            DeviceId = info.DeviceId;
            PcSerialNumber = info.PcSerialNumber;
            Resolution = HardwareAnalysis.GetScreenResolution();
            Dpi = HardwareAnalysis.GetScreenDpi();
            DiskSize = HardwareAnalysis.GetHardDriverSize();
            RamSize = HardwareAnalysis.GetRamSize();
            Mac = HardwareAnalysis.GetDeviceMAC();
            Cpu = HardwareAnalysis.GetCpuInfo();
            ScreenSize = HardwareAnalysis.GetPhysicalScreenSize();
            ScreenType = info.ScreenType;
            GraphicsCard = HardwareAnalysis.GetGraphicsCardInfo();
            Platform = "Windows";
            OsVersion = OperateSystemAnalysis.GetOsVersion();
            Language = OperateSystemAnalysis.GetOsLanguage();
            AndroidRomVersion = info.AndroidRomVersion;
            NetworkType = "";
        }

        public static CommonProperty GetInstance(CollectionInitInfo info)
        {
            if (_commonProperty == null)
            {
                lock (LockObj)
                {
                    if (_commonProperty == null)
                    {
                        _commonProperty = new CommonProperty(info);
                        return _commonProperty;
                    }
                    else
                    {
                        return _commonProperty;
                    }
                }
            }
            else
            {
                return _commonProperty;
            }
        }
    }
}
