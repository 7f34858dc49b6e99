using System;

namespace SOLLEVO.InfoCollection
{
    public class CollectionInitInfo
    {
        public string UserId { get; set; }
        public string DeviceId { get; set; }
        public string PcSerialNumber { get; set; }
        public string MyouAppId { get; set; }
        public string FridayAppId { get; set; }
        public string SundayAuthAppId { get; set; }
        public string SundayAuthAppSecret { get; set; }
        public string ScreenType { get; set; }

        public string AndroidRomVersion { get; set; }

        public string CacheFolder { get; private set; }

        public int CommitThreshold { get; set; }
        public CollectionInitInfo()
        {
            this.UserId = string.Empty;
            this.DeviceId = string.Empty;
            this.PcSerialNumber = string.Empty;
            this.MyouAppId = string.Empty;
            this.FridayAppId = string.Empty;
            this.SundayAuthAppId = string.Empty;
            this.DeviceId = string.Empty;
            this.SundayAuthAppSecret = string.Empty;
            this.ScreenType = string.Empty;
            this.AndroidRomVersion = string.Empty;
            this.CacheFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\infoCollection";
            this.CommitThreshold = 10;
        }

        public void CheckValid()
        {
            if (string.IsNullOrEmpty(MyouAppId))
            {
                throw new ArgumentNullException("MyouAppId");
            }
            if (string.IsNullOrEmpty(FridayAppId))
            {
                throw new ArgumentNullException("FridayAppId");
            }
            if (string.IsNullOrEmpty(SundayAuthAppId))
            {
                throw new ArgumentNullException("SundayAuthAppId");
            }
            if (string.IsNullOrEmpty(SundayAuthAppSecret))
            {
                throw new ArgumentNullException("SundayAuthAppSecret");
            }
            this.CacheFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\infoCollection";
        }
    }
}
