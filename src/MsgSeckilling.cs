/*
 * Plain data: Newtonsoft fills these public fields by JSON key when NetCenter converts the
 * message, and keys the server leaves out give null lists and zero numbers.
 */
using System.Collections.Generic;

namespace Fish
{
    /// <summary>game_getCNYRank: shark hunt hero ranking (OnMsgHeroRank).</summary>
    public class MsgSeckillingRank
    {
        public Myself myself;
        public List<RankDataClass> rankDatas;
        /// <summary>
        /// Expects a JSON array whose items are themselves arrays of name/count objects.
        /// </summary>
        public List<List<RankRewardClass>> rankRewardForClientShow;

        public class Myself
        {
            public int rank;
            public long score;
        }

        public class RankDataClass
        {
            public int rank;
            public Detail detail;
        }

        public class Detail
        {
            public long rankValue;
            public string headUrl;
            public string name;
            public int vip;
        }

        public class RankRewardClass
        {
            public string name;
            public int count;
        }
    }
}
