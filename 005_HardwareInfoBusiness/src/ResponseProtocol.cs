/*
 * Reply message with a numeric return code, a message and a content string, serialized as
 * returnCode, message and content.
 */
using System.Runtime.Serialization;

namespace HardwareInfo.Business
{
    public class ResponseProtocol
    {
        [DataMember(Name = "returnCode")]
        public int ReturnCode { get; set; }

        [DataMember(Name = "message")]
        public string Message { get; set; }

        [DataMember(Name = "content")]
        public string Content { get; set; }
    }
}
