/*
 * Sends each exception report immediately on the worker thread, with no batching or disk cache, so
 * the flush and cache methods do nothing. Requests carry an app id, a time and an MD5-based
 * signature in their headers.
 */
namespace SOLLEVO.InfoCollection.DataPlatform
{
    using System;
    using System.Collections.Generic;

    using SOLLEVO.InfoCollection.Environments;
    using SOLLEVO.InfoCollection.Extensions;

    using Newtonsoft.Json;

    internal class SundayCollection : DataPlatformBase
    {
        public SundayCollection(CollectionInitInfo initInfo)
            : base(initInfo)
        {
        }

        public override void ReportEvent(object report)
        {
            // The report is wrapped before the reporting check, so when reporting is off it is
            // simply discarded.
            var data = new ExceptionReportData((ExceptionReport)report);

            if (!ConfigManager.GetCanReport())
            {
                return;
            }

            this.Worker.InsertWorkItem(data, innerData =>
            {
                var auth = this.InitInfo.SundayAuthAppId;
                var authSecret = this.InitInfo.SundayAuthAppSecret;
                var authTime = DateTime.Now.ConvertDateTimeInt().ToString();

                // The signed string joins the same authTime that goes in the x-auth-time header
                // with the app secret. The secret itself is never sent, only the hash from
                // CreateMD5.
                var authSign = ("&time=" + authTime + "&appSecret=" + authSecret).CreateMD5();
                var header = new Dictionary<string, string>
                             {
                                 { "x-auth-app", auth },
                                 { "x-auth-sign", authSign },
                                 { "x-auth-time", authTime }
                             };
                var json = JsonConvert.SerializeObject(innerData);
                new HttpCollectionRequest(
                    ConfigManager.GetSundayReportAddress(auth),
                    "application/json").PostCommit(json, header);
            });
        }

        public override void FlushReportEvent()
        {
        }

        public override void CacheData()
        {
        }

        public override void FlushCacheData()
        {
        }
    }
}
