using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The lobby activities: the known entries (config, filled by the Lua side through its binding),
    /// the ones the server runs now (infos, rebuilt on each activity_fish_update), the tab the
    /// activity window opens on and the lottery type.
    /// </summary>
    public class Activity
    {
        public static Activity inst = new Activity();

        /// <summary>Every activity the client knows, by id; an update shows only ids found here.</summary>
        public Dictionary<string, ActivityInfo> config = new Dictionary<string, ActivityInfo>();
        /// <summary>The running activities, in the server's order.</summary>
        public List<ActivityInfo> infos = new List<ActivityInfo>();
        /// <summary>The tab the activity window opens on; empty for its first tab.</summary>
        public string showTab = "";
        public string lotteryType;

        /// <summary>The running activity of that id, or null when it does not run now.</summary>
        public ActivityInfo GetInfo(string id)
        {
            return infos.Find(info => info.id == id);
        }

        /// <summary>One activity: its id, shown name, prefab and the server's data object.</summary>
        public class ActivityInfo
        {
            public string id;
            public bool isNew;
            public string name;
            public string bundle;
            public string prefab;
            public JObject data;
        }
    }
}
