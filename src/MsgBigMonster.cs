using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>bigNianInfo: the big monster's state at the table.</summary>
    public class MsgBigMonsterTableInfo
    {
        public long bigNianHp;
        public int bigNianLeftTs;
        public bool bigNianOpen;
        public int bigNianStat;
        public int bigNianVersion;
        public List<long> stageHpInfo;
    }

    /// <summary>game_get_bigNianInfo: the big monster's open days; startDate/endDate are Unix seconds as strings.</summary>
    public class MsgBigMonsterInfo
    {
        public int code;
        public List<string> dayList;
        public string startDate;
        public string endDate;
    }

    /// <summary>game_big_nian_rank_info: the big monster rank history, keyed by date.</summary>
    public class MsgBigMonsterRankInfo
    {
        public Dictionary<string, JToken> bigMonsterRanks;

        /// <summary>The dates of bigMonsterRanks.</summary>
        public List<string> _bigMonsterRanksKey
        {
            get { return new List<string>(bigMonsterRanks.Keys); }
        }
    }

    /// <summary>game_big_nian_co_hp: the big monster's current HP.</summary>
    public class MsgBigMonsterCoHp
    {
        public long currentHp;
    }

    /// <summary>game_big_nian_lose_hp: a hit on the big monster.</summary>
    public class MsgBigMonsterLoseHp
    {
        public int fishId;
        public long catchUserId;
        public long lose;
        public long leftHp;
        public List<MsgCommonItem> rewards;
        public List<MsgCommonItem> _rewards;
    }

    /// <summary>game_big_nian_end and game_big_nian_dead: the big monster left or was killed.</summary>
    public class MsgBigMonsterEnd
    {
        public int fishId;
        public long catchUserId;
        public long nextTs;
        public string startDate;
        public string endDate;
        public JToken rankInfo;
        public long mineDamage;
    }

    /// <summary>game_server_big_nian_get_reward: the big monster reward of a user.</summary>
    public class MsgBigMonsterGetReward
    {
        public int code;
        public long userId;
        public List<MsgGiftItem> rewards;
    }

    /// <summary>game_big_nian_near_end: the big monster is about to end for a user.</summary>
    public class MsgBigMonsterNearEnd
    {
        public long userId;
    }

    /// <summary>game_big_nian_ready: the big monster is about to appear.</summary>
    public class MsgBigMonsterReady
    {
        public int bigNianVersion;
        public int leftTs;
    }

    /// <summary>game_big_nian_start: the big monster appeared; stageHpInfo holds at least three stage HPs.</summary>
    public class MsgBigMonsterStart
    {
        public int leftTs;
        public List<long> stageHpInfo;
    }
}
