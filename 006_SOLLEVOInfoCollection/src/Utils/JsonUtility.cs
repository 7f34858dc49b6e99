using Newtonsoft.Json;

namespace SOLLEVO.InfoCollection.Utils
{
    public static class JsonUtility
    {
        public static string ToJson(this object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            else
            {
                var jsonString = obj as string;
                return jsonString ?? JsonConvert.SerializeObject(obj);
            }
        }

        public static T ToObject<T>(this string content)
        {
            return JsonConvert.DeserializeObject<T>(content);
        }
    }
}
