using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// Typed readers of a message's JSON fields, each giving its default when the field is
    /// missing or null.
    /// </summary>
    public class MsgBase
    {
        public bool Bool(JObject jobj, string key, bool defaultValue)
        {
            return Read(jobj, key, defaultValue);
        }

        public int Int(JObject jobj, string key, int defaultValue)
        {
            return Read(jobj, key, defaultValue);
        }

        public string String(JObject jobj, string key, string defaultValue)
        {
            return Read(jobj, key, defaultValue);
        }

        private static T Read<T>(JObject jobj, string key, T defaultValue)
        {
            JToken token = jobj[key];
            return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
        }
    }
}
