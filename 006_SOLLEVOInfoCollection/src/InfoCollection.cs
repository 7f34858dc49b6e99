using SOLLEVO.InfoCollection.DataPlatform;
using SOLLEVO.InfoCollection.Environments;

namespace SOLLEVO.InfoCollection
{
    public class InfoCollection : IInfoCollection
    {
        private readonly DataPlatformBase _fridayCollect;

        private readonly DataPlatformBase _sundayCollect;

        public InfoCollection(CollectionInitInfo initInfo)
        {
            initInfo.CheckValid();
            this.InitInfo = initInfo;

            this._fridayCollect = new FridayCollection(initInfo);
            this._sundayCollect = new SundayCollection(initInfo);
        }

        public void CacheData()
        {
            this._fridayCollect.CacheData();
            this._sundayCollect.CacheData();
        }

        public void FlushCacheData()
        {
            this._fridayCollect.FlushCacheData();
            this._sundayCollect.FlushCacheData();
        }

        public CollectionInitInfo InitInfo { get; }

        public bool IsEnable { get; set; }

        public void ReportDataImmediate()
        {
            if (!IsEnable)
            {
                return;
            }

            this._fridayCollect.FlushReportEvent();
            this._sundayCollect.FlushReportEvent();
        }

        public void ReportError(ExceptionReport ex)
        {
            if (!IsEnable)
            {
                return;
            }

            this._sundayCollect.ReportEvent(ex);
        }

        public void ReportEvent(params EventReport[] report)
        {
            if (!IsEnable)
            {
                return;
            }

            foreach (var item in report)
            {
                _fridayCollect.ReportEvent(item);
            }
        }
    }
}
