/*
 * Base for request and notify messages, carrying a service type and a content string serialized as
 * serviceType and content.
 */
using System.Runtime.Serialization;

namespace HardwareInfo.Business
{
    public abstract class BaseProtocol
    {
        protected BaseProtocol()
        {
        }

        [DataMember(Name = "serviceType")]
        public ServiceType ServiceType { get; set; }

        [DataMember(Name = "content")] 
        public string Content { get; set; }

    }
}
