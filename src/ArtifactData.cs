using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The artifacts as the server last sent them: the upgrade table and texts, each artifact's
    /// state, and the bonuses of the active reward (3555) and purchase (3556) artifacts.
    /// </summary>
    public class ArtifactData
    {
        public static JObject config;
        public static JToken desc;
        public static List<MsgGetArtifactInfo.Item> items = new List<MsgGetArtifactInfo.Item>();
        public static int reward_addition;
        public static int buy_addition;
    }
}
