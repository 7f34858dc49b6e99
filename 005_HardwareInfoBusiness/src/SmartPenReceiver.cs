/*
 * Describes a pen receiver with three strings, Id, PidVid and Description, serialized as id,
 * pidVid and description.
 */
using System.Runtime.Serialization;

namespace HardwareInfo.Business
{
    /// <summary>
    /// 显示笔信息实体类
    /// </summary>
    public class SmartPenReceiver
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "pidVid")]
        public string PidVid { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

    }


}
