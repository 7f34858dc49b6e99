/*
 * Request message: the base service type and content, plus the method to call, serialized as
 * methodName.
 */
using System.Runtime.Serialization;

namespace HardwareInfo.Business
{
    public class RequestProtocol : BaseProtocol
    {
        public RequestProtocol()
        {
        }

        [DataMember(Name = "methodName")]
        public string MethodName { get; set; }
    }
}
