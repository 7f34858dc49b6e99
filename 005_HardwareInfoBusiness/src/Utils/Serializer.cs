/*
 * Turns any object into JSON text with Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace HardwareInfo.Utils
{
    public static class Serializer
    {
        public static string ToJson(object value) => JsonConvert.SerializeObject(value);
    }
}
