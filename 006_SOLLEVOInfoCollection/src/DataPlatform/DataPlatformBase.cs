/*
 * Base for report back ends. It validates and keeps the init info and gives each instance its own
 * upload worker, so every subclass object owns one background upload thread.
 */
namespace SOLLEVO.InfoCollection.DataPlatform
{
    using System;

    using SOLLEVO.InfoCollection.Environments;

    internal abstract class DataPlatformBase
    {
        protected DataPlatformBase(CollectionInitInfo initInfo)
        {
            this.InitInfo = initInfo ?? throw new ArgumentNullException(nameof(initInfo));
            this.Worker = new CollectionUploadWorker(initInfo);
        }

        protected CollectionInitInfo InitInfo { get; }

        protected CollectionUploadWorker Worker { get; }

        public abstract void ReportEvent(object report);

        public abstract void FlushReportEvent();

        public abstract void CacheData();

        public abstract void FlushCacheData();
    }
}
