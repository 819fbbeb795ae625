// Stand-in for the JsonFx plug-in: JsonReader and JsonWriter hand on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string value) => JsonConvert.DeserializeObject<T>(value);
    }

    public static class JsonWriter
    {
        public static string Serialize(object value) => JsonConvert.SerializeObject(value);
    }
}
