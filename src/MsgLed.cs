/*
 * A field-only marquee shape. param_s keeps its JSON object unparsed, and text holds a list of
 * string maps.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>led / led_*: a marquee announcement.</summary>
    public class MsgLedData
    {
        public string action;
        public string scope;
        public int gameId;
        public JObject param_s;
        public List<Dictionary<string, string>> text;
        public string text_shuihu;
        public string ts;
    }
}
