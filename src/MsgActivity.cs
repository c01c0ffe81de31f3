using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>activity_fish_update: the list of running activities.</summary>
    public class MsgActivityUpdate
    {
        public List<MsgActivityItemData> info;
    }

    /// <summary>One activity of activity_fish_update; info is the activity's own data object.</summary>
    public class MsgActivityItemData
    {
        public string Id;
        public int isNew;
        public string name;
        public JToken info;
    }

    /// <summary>activity_fish_reward: an activity reward notice (no payload read).</summary>
    public class MsgActivityReward
    {
    }
}
