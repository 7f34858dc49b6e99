/*
 * Notification message: the base service type and content, plus an event name serialized as
 * eventName.
 */
using System.Runtime.Serialization;

namespace HardwareInfo.Business
{
    public class NotifyProtocol: BaseProtocol
    {
        public NotifyProtocol()
        {
        }

        [DataMember(Name = "eventName")]
        public string EventName { get; set; }
    }
}
