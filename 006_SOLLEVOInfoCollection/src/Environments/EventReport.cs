namespace SOLLEVO.InfoCollection.Environments
{
    using System;
    using System.Collections.Generic;
    using SOLLEVO.InfoCollection.Extensions;
    using Newtonsoft.Json;

    /// <summary>
    /// 上报应用信息
    /// </summary>
    [Serializable]
    public class EventReport
    {
        /// <summary>
        /// 默认构造
        /// </summary>
        public EventReport()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventCode">事件代码</param>
        public EventReport(string eventCode)
            : this(eventCode, new Dictionary<string, string>())
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventCode">事件代码</param>
        /// <param name="eventproperties">事件参数</param>
        public EventReport(string eventCode, Dictionary<string, string> eventproperties)
            : this(eventCode, eventproperties, string.Empty)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventCode">事件代码</param>
        /// <param name="eventproperties">事件参数</param>
        /// <param name="attachment">附带信息</param>
        public EventReport(string eventCode, Dictionary<string, string> eventproperties, string attachment)
        {
            // The shorter overloads pass an empty string, never null.
            this.Attachment = attachment;
            this.EventCode = eventCode;
            // The caller's dictionary is stored as is, so later changes to it appear in the
            // serialized record. Null is accepted unchecked.
            this.EventProperties = eventproperties;
            // The timestamp is taken once, from local time, when the record is built, so it marks
            // creation rather than sending. Records made with the parameterless constructor keep 0
            // here.
            this.ReportTimestamp = DateTime.Now.ConvertDateTimeInt();
        }

        /// <summary>
        /// 事件代码
        /// (classId_actionId)
        /// </summary>
        [JsonProperty("eventCode")]
        public string EventCode { get; }

        /// <summary>
        /// 事件属性
        /// (key&value)
        /// </summary>
        [JsonProperty("eventValue")]
        public Dictionary<string, string> EventProperties { get; }

        /// <summary>
        /// 举报时间戳
        /// </summary>
        [JsonProperty("reportTime")]
        public long ReportTimestamp { get; }

        /// <summary>
        /// 操作日志,多条),作为一条数据上报
        /// </summary>
        [JsonProperty("attachment")]
        public string Attachment { get; }
    }
}
