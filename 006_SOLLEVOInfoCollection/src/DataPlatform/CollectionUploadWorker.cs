/*
 * Runs report uploads one at a time on a single background thread, which the constructor creates
 * and starts. Callers queue a report together with a callback. The thread stamps each report with
 * the common properties built from the init info, then invokes the callback. Because the thread is
 * a background thread, items still queued when the process exits are not run.
 */
namespace SOLLEVO.InfoCollection.DataPlatform
{
    using System;
    using System.Collections.Concurrent;
    using System.Threading;

    using SOLLEVO.InfoCollection.Environments;

    internal class CollectionUploadWorker
    {
        /// <summary>
        /// Each item pairs a report with the action that uploads it, and items are consumed in FIFO
        /// order.
        /// </summary>
        private readonly BlockingCollection<Tuple<ReportDataBase, Action<ReportDataBase>>> _queue;

        public CollectionUploadWorker(CollectionInitInfo initInfo)
        {
            if (initInfo == null)
            {
                throw new ArgumentNullException(nameof(initInfo));
            }

            this._queue = new BlockingCollection<Tuple<ReportDataBase, Action<ReportDataBase>>>();
            var thread = new Thread(() =>
                {
                    // GetConsumingEnumerable blocks while the queue is empty. The loop never ends
                    // here, because the collection is never marked complete.
                    foreach (var item in this._queue.GetConsumingEnumerable())
                    {
                        try
                        {
                            item.Item1.CommonProperty = CommonProperty.GetInstance(initInfo);
                            item.Item2.Invoke(item.Item1);
                        }
                        catch (Exception)
                        {
                            // 不应该发生
                        }
                    }
                })
            {
                IsBackground = true
            };
            thread.Start();
        }

        public void InsertWorkItem(ReportDataBase reportData, Action<ReportDataBase> action)
        {
            if (reportData == null)
            {
                throw new ArgumentNullException(nameof(reportData));
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // The collection has no bound and is not completed, so TryAdd does not block and the
            // item is queued.
            this._queue.TryAdd(new Tuple<ReportDataBase, Action<ReportDataBase>>(reportData, action));
        }
    }
}
