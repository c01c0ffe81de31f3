using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>match_list: the arena rooms.</summary>
    public class MsgArenaList
    {
        public List<JObject> rooms;
    }

    /// <summary>
    /// match_info: the arena lobby info (kept whole for the lobby popup): today's match (its
    /// ct_competition id) and the player's best score and rank in it today (0 for none).
    /// </summary>
    public class MsgArenaInfo
    {
        public int matchId;
        public int topScore;
        public int rank;
    }

    /// <summary>match_famous: the arena hall of fame, the champions of the past days.</summary>
    public class MsgArenaFamous
    {
        public List<Champion> famous;

        public class Champion
        {
            public string date;
            public string name;
            public int score;
        }
    }

    /// <summary>
    /// match_reward_list: the player's arena rewards by day, each claimed by its id (match
    /// reward); state 0 is to claim, 1 claimed.
    /// </summary>
    public class MsgArenaRewardList
    {
        public List<Reward> rewards;

        public class Reward
        {
            public int id;
            public string date;
            public int rank;
            public int itemId;
            public int count;
            public int state;
        }
    }

    /// <summary>
    /// match_info_ystd: yesterday's arena results: the player's rank (0 for none) and score, and
    /// the ranking.
    /// </summary>
    public class MsgArenaYstd
    {
        public int rank;
        public int score;
        public List<RankItem> ranks;

        public class RankItem
        {
            public int rank;
            public string name;
            public int score;
        }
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
