using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The big monster (New Year beast) event: its state and HP at the table, its open days, the
    /// rank history and its reward config.
    /// </summary>
    public class NianMonster
    {
        public static NianMonster inst = new NianMonster();

        /// <summary>0 none (ended or killed), 1 ready, 2 on the table.</summary>
        public int bigNianStat;
        public bool bigNianOpen;
        public int bigNianVersion;
        public int bigNianLeftTs;
        public long bigNianHp;
        /// <summary>The HP of each stage; at least three.</summary>
        public List<long> stageHpInfo;
        /// <summary>The sum of the first three stage HPs.</summary>
        public long totalHp;

        /// <summary>When the next one comes, from the last end.</summary>
        public long nextTime;
        /// <summary>The open period of the last one, "M月d日-M月d日".</summary>
        public string openTime;
        public List<string> openDateList;

        public Dictionary<string, JToken> bigMonsterRanks;
        /// <summary>The keys of bigMonsterRanks, sorted.</summary>
        public List<string> rankKeyList;

        /// <summary>The "big_nian" game config.</summary>
        public JToken nianRewards;

        public void InitNianRewards(JToken rewards)
        {
            nianRewards = rewards;
        }

        /// <summary>Forgets the table state when the game scene goes.</summary>
        public void Destroy()
        {
            bigNianStat = 0;
            bigNianOpen = false;
            bigNianVersion = 0;
            bigNianLeftTs = 0;
            bigNianHp = 0;
            stageHpInfo = null;
            totalHp = 0;
        }
    }
}
