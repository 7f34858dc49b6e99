/*
 * Public contract of the collector: an enable flag, event and error reporting, an immediate report
 * call, and caching with a later flush.
 */
namespace SOLLEVO.InfoCollection
{
    using SOLLEVO.InfoCollection.Environments;

    public interface IInfoCollection
    {
        bool IsEnable { get; set; }

        void ReportDataImmediate();

        void ReportEvent(params EventReport[] report);

        void ReportError(ExceptionReport ex);

        void CacheData();

        void FlushCacheData();
    }
}
