/*
 * Batches event reports and posts them as JSON over HTTP. ReportEvent adds to the current batch
 * and flushes once it holds CommitThreshold entries. FlushReportEvent swaps in a fresh batch and
 * queues the old one on the worker, which posts it unless ConfigManager disallows reporting.
 * CacheData instead writes the current batch to a .message file under a per-process application
 * data folder. FlushCacheData later reads, deletes and queues each of those files.
 */
namespace SOLLEVO.InfoCollection.DataPlatform
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    using SOLLEVO.InfoCollection.Environments;
    using SOLLEVO.InfoCollection.Extensions;

    using Newtonsoft.Json;

    internal class FridayCollection : DataPlatformBase
    {
        private const string MessageFileExtension = ".message";

        private EventReportData _reportData;

        public FridayCollection(CollectionInitInfo initInfo)
            : base(initInfo)
        {
            this._reportData = new EventReportData();
        }

        public override void ReportEvent(object report)
        {
            this._reportData.CacheReportEvent((EventReport)report);
            // The count is checked after the event is added. With a threshold of 10, calls leave
            // the batch alone until it holds 10 entries, and then it is flushed. A threshold of 0
            // or 1 flushes on every call.
            if (this._reportData.SpecialPropertys.Count < this.InitInfo.CommitThreshold)
            {
                return;
            }

            this.FlushReportEvent();
        }

        public override void FlushReportEvent()
        {
            if (this._reportData.SpecialPropertys.Count < 1)
            {
                return;
            }

            // The batch is swapped out before it is queued, so later events land in a new batch
            // while the worker posts the old one.
            var realData = this._reportData;
            this._reportData = new EventReportData();
            this.Worker.InsertWorkItem(realData, data =>
            {
                data.CommonProperty = CommonProperty.GetInstance(this.InitInfo);
                this.PostCommit(data);
            });
        }

        public override void CacheData()
        {
            // Unlike FlushReportEvent there is no empty check, so a batch with no events is still
            // written to disk.
            var realData = this._reportData;
            this._reportData = new EventReportData();
            realData.CommonProperty = CommonProperty.GetInstance(this.InitInfo);
            var message = JsonConvert.SerializeObject(realData);
            var cacheFile = Path.Combine(GetCacheFolder(), Guid.NewGuid() + MessageFileExtension);
            // A failed write is swallowed, and the batch has already been swapped out, so it is
            // not kept anywhere.
            TryExecute(() => { File.WriteAllText(cacheFile, message); });
        }

        public override void FlushCacheData()
        {
            foreach (var cacheFile in Directory.GetFiles(GetCacheFolder(), $"*{MessageFileExtension}"))
            {
                // Each file runs in its own TryExecute, so one unreadable or malformed file does
                // not stop the rest.
                TryExecute(() =>
                {
                    var message = File.ReadAllText(cacheFile);
                    // The file is deleted before it is parsed and queued, so a file that fails to
                    // deserialize is removed and never retried.
                    File.Delete(cacheFile);
                    var data = JsonConvert.DeserializeObject<EventReportData>(message);
                    this.Worker.InsertWorkItem(data, this.PostCommit);
                });
            }
        }

        private static void TryExecute(Action action)
        {
            if (action == null)
            {
                return;
            }

            try
            {
                action.Invoke();
            }
            catch (Exception)
            {
                // ignore
            }
        }

        private static string GetCacheFolder()
        {
            // The path is built under roaming application data and keyed by process name, so each
            // executable has its own cache. The folder is created on first use.
            var cacheFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Briviro",
                "Cache",
                System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            if (!Directory.Exists(cacheFolder))
            {
                Directory.CreateDirectory(cacheFolder);
            }

            return cacheFolder;
        }

        private void PostCommit(ReportDataBase data)
        {
            // When reporting is disabled the batch is dropped here and not cached again.
            if (!ConfigManager.GetCanReport())
            {
                return;
            }

            var header = new Dictionary<string, string>
                        {
                            { "X-Friday-Time", DateTime.Now.ConvertDateTimeInt().ToString() },
                            { "X-Friday-Appid", this.InitInfo.FridayAppId }
                        };

            var json = JsonConvert.SerializeObject(data);
            new HttpCollectionRequest(
                ConfigManager.GetFridayReportAddress(),
                "application/json").PostCommit(json, header);
        }
    }
}
