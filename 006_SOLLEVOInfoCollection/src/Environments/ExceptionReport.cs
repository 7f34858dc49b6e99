using Newtonsoft.Json;
using System;

namespace SOLLEVO.InfoCollection.Environments
{
    [Serializable]
    public class ExceptionReport
    {
        [JsonProperty("exception")]
        public Exception Exception { get; set; }

        [JsonProperty("context")]
        public string Context { get; set; }

        [JsonProperty("attachment")]
        public string Attachment { get; set; }
    }
}
