using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The shark hunt event: the shark's HP, the player's torpedoes and daily claim, the hero and
    /// damage ranks, and yesterday's damage rank.
    /// </summary>
    public class ActivityHuntShark
    {
        public static ActivityHuntShark inst = new ActivityHuntShark();

        public int can_get_bfirecracker;
        public bool isReceived;
        /// <summary>The player's torpedoes (the server's big_firecrackers).</summary>
        public int torpedo;
        public int currHp;
        public int fullHp;
        public Dictionary<string, int> vipPrivilege = new Dictionary<string, int>();
        public Dictionary<string, int> fishDrop = new Dictionary<string, int>();
        /// <summary>The event's dates as shown, set by the main panel.</summary>
        public string date;
        /// <summary>Torpedoes of the attack under way: 1 or 10.</summary>
        public int hitCount;

        public int myRank;
        public long myScore;
        public List<MsgSeckillingRank.RankDataClass> heros = new List<MsgSeckillingRank.RankDataClass>();
        public List<MsgSeckillingRank.RankRewardClass> heroItems = new List<MsgSeckillingRank.RankRewardClass>();

        public int month;
        public int day;
        public int maxHurt;
        public int rank;
        public List<HurtItem> hurtItems = new List<HurtItem>();
        public List<HurtItem> yesterday = new List<HurtItem>();

        /// <summary>
        /// Takes the player's own torpedo count from a chg message (key big_firecrackers, as in
        /// game_enterCNYDefend) and tells the panels; other users' changes are not this event's.
        /// </summary>
        public void ChangeData(MsgChg msg)
        {
            if (msg.userId != Me.userId || msg.ud == null)
            {
                return;
            }
            JToken count = msg.ud["big_firecrackers"];
            if (count == null || count.Type == JTokenType.Null)
            {
                return;
            }
            torpedo = (int)count;
            EventCenter.Trigger("update_new_year_data");
        }

        /// <summary>One row of a damage rank with the reward of that place.</summary>
        public class HurtItem
        {
            public int rank;
            public string itemIcon;
            public int itemCount;
            public string userName;
            public int score;
        }
    }
}
