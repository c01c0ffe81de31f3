using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>match_list: the arena rooms.</summary>
    public class MsgArenaList
    {
        public List<JObject> rooms;
    }

    /// <summary>match_info: the arena lobby info (kept whole for the lobby popup).</summary>
    public class MsgArenaInfo
    {
    }

    /// <summary>match_famous: the arena hall of fame.</summary>
    public class MsgArenaFamous
    {
    }

    /// <summary>match_reward_list: the arena rewards to claim.</summary>
    public class MsgArenaRewardList
    {
    }

    /// <summary>match_info_ystd: yesterday's arena results.</summary>
    public class MsgArenaYstd
    {
    }

    /// <summary>match_reward: result of claiming an arena reward; reason 0 is success.</summary>
    public class MsgArenaReward
    {
        public int reason;
        public List<MsgGiftItem> reward;
    }

    /// <summary>match_result: the player's arena match result; reason -1 or 0 is a normal finish.</summary>
    public class MsgArenaMatchResult
    {
        public int reason;
        public int score;
        public int topScore;
        public int totalScore;
        public int rank;
        public int vipAdd;
        public int weaponAdd;
        public int artifactAdd;
    }

    /// <summary>tlmt_task_ready / tlmt_task_start / tlmt_task_finish: an arena limited-time task stage.</summary>
    public class MsgArenaTlmtTask
    {
    }
}
