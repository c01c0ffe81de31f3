/*
 * Reply shapes for the lottery feature, filled by Newtonsoft from the message JSON by field name,
 * with missing keys leaving fields null or zero. Of these classes, only the draw result and the
 * egg purchase appear in NetCenter's messageTypes, and the draw result class serves two message
 * names there.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>Lucky strike lottery info (OnMsgLuckyStrikeInfo).</summary>
    public class MsgSecondAnniversaryLotteryInfo
    {
        public Dictionary<string, ActivityInfo> activity_info;

        public class ActivityInfo
        {
            public long start_time;
            public long end_time;
            /// <summary>
            /// String keys mapped to counts; each value must be a whole number or the conversion
            /// fails.
            /// </summary>
            public Dictionary<string, int> lottery_count_info;
            public List<LotteryRewardsInfo> lottery_rewards_info;
        }

        public class LotteryRewardsInfo
        {
            public int points;
            public List<Item> item;
        }

        public class Item
        {
            public string name;
            public int count;
        }
    }

    /// <summary>Lucky strike lottery ranking (OnMsgLuckyStrikeRank).</summary>
    public class MsgSecondAnniversaryLotteryRanking
    {
        public Dictionary<string, RankInfo> rankInfo;

        public class RankInfo
        {
            public Dictionary<string, MyRankInfo> my_rank_info;
            public List<RankInfoItem> rank_info;
        }

        public class MyRankInfo
        {
            public int rank;
            public long rank_score;
            /// <summary>
            /// Left as a raw JObject so that any reward layout deserialises; readers index into it
            /// themselves.
            /// </summary>
            public JObject rank_reward;
        }

        public class RankInfoItem
        {
            public int rank;
            public string head_url;
            public string user_name;
            public int vip_level;
            public long rank_score;
            public JObject rank_reward;
        }
    }

    /// <summary>Lucky strike draw result (OnMsgLuckyStrikeReward).</summary>
    public class MsgSecondAnniversaryLotteryReward
    {
        public int res_code;
    }

    /// <summary>Lucky strike egg purchase result (OnMsgLuckyStrikeBuyEgg).</summary>
    public class MsgSecondAnniversaryLotteryBuyEgg
    {
        public int code;
        public Res res;

        public class Res
        {
            /// <summary>
            /// JSON object keys are strings, so Newtonsoft parses each one into an int; a
            /// non-numeric key makes the whole conversion throw.
            /// </summary>
            public Dictionary<int, int> rewards;
            public int eggCount;
        }
    }
}
