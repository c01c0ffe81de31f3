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
            JToken token = jobj[key];
            return token == null || token.Type == JTokenType.Null ? defaultValue : (bool)token;
        }

        public int Int(JObject jobj, string key, int defaultValue)
        {
            JToken token = jobj[key];
            return token == null || token.Type == JTokenType.Null ? defaultValue : (int)token;
        }

        public string String(JObject jobj, string key, string defaultValue)
        {
            JToken token = jobj[key];
            return token == null || token.Type == JTokenType.Null ? defaultValue : (string)token;
        }
    }
}
