using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace SOLLEVO.InfoCollection.Environments
{
    [Serializable]
    abstract class ReportDataBase
    {
        [JsonProperty("$cp")]
        public CommonProperty CommonProperty { get; set; }
    }

    [Serializable]
    class ExceptionReportData : ReportDataBase
    {
        public ExceptionReportData()
        {
        }

        public ExceptionReportData(ExceptionReport report)
        {
            Message = report.Context;
            var innerException = report.Exception;
            if (innerException != null)
            {
                ExceptionName = innerException.GetType().Name;
                ExceptionStack = innerException.Message + " \r\n" + innerException.StackTrace;
                InnerException = innerException;
            }
        }
        [JsonProperty("name")]
        public string ExceptionName { get; set; }
        [JsonProperty("stack")]
        public string ExceptionStack { get; set; }
        [JsonProperty("extra")]
        public object InnerException { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }
    }

    [Serializable]
    class EventReportData : ReportDataBase
    {
        public EventReportData()
        {
            SpecialPropertys = new List<Dictionary<string, object>>();
        }

        public void CacheReportEvent(EventReport report)
        {
            var dic = new Dictionary<string, object>();
            dic.Add("$code", report.EventCode);
            dic.Add("$ts", report.ReportTimestamp);
            foreach (var item in report.EventProperties)
            {
                dic.Add(item.Key, item.Value);
            }
            SpecialPropertys.Add(dic);
        }

        [JsonProperty("$sp")]
        public List<Dictionary<string, object>> SpecialPropertys { get; private set; }
   
    }
}
