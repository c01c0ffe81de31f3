using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The lucky strike lottery: its dates, the free draw, the prize list and the score ranking.
    /// </summary>
    public class ActivityLuckyStrike
    {
        public static ActivityLuckyStrike inst = new ActivityLuckyStrike();

        public string actDate;
        public bool canFreeDraw;
        /// <summary>Seconds until the free draw comes back.</summary>
        public int waitSecond;
        public List<Item> items = new List<Item>();
        public RankItem myrank;
        public List<RankItem> ranks = new List<RankItem>();

        /// <summary>One prize as shown.</summary>
        public class Item
        {
            public string title;
            public string name;
            public string desc;
            public string icon;
            public int count;
        }

        /// <summary>One ranking row with its reward.</summary>
        public class RankItem
        {
            public int rank;
            public string head;
            public string name;
            public int vip;
            public long score;
            public string itemIcon;
            public int itemCount;
        }
    }
}
