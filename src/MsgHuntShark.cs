using System.Collections.Generic;

namespace Fish
{
    /// <summary>game_getFirecracker: result of taking the daily firecrackers.</summary>
    public class MsgGetFireCracker
    {
        public int reason;
    }

    /// <summary>game_getCNYSingleDamageRank: today's and yesterday's damage ranks.</summary>
    public class MsgHeroRankData
    {
        public Res res;

        /// <summary>The rank data.</summary>
        public class Res
        {
            public long nowTs;
            public int ownScore;
            public int ownRank;
            public List<Rank> nowRanks;
            public List<Rank> ysRanks;
            public List<Reward> everydaySuperRewardForClientShow;
        }

        /// <summary>One rank row.</summary>
        public class Rank
        {
            public string un;
            public int score;
        }

        /// <summary>The reward of one rank, by item name.</summary>
        public class Reward
        {
            public string name;
            public int count;
        }
    }
}
