using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>game_get_artifact_upgrade_conf: the artifact upgrade table and descriptions.</summary>
    public class MsgArtifactConfig
    {
        public JObject dict;
        public JToken desc;
    }

    /// <summary>game_use_artifact: result of using an artifact; code 0 is success.</summary>
    public class MsgArtifactUse
    {
        public int code;
    }
}
