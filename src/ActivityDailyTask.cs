using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The daily quests: the player's active value, the quest list and the states of the five
    /// reward boxes.
    /// </summary>
    public class ActivityDailyTask
    {
        public static ActivityDailyTask inst = new ActivityDailyTask();

        public int activeValue;
        public List<Item> items = new List<Item>();
        /// <summary>The state of boxes 1 to 5 (a BoxStatue value each).</summary>
        public int[] rewardStatue = new int[5];
        /// <summary>The rewards of the last box opened.</summary>
        public List<MsgGiftItem> gifts = new List<MsgGiftItem>();

        /// <summary>A reward box's state.</summary>
        public enum BoxStatue
        {
            NotActive,
            CanGet,
            AlreadyGot,
        }

        /// <summary>One quest, from its config row and the server's progress.</summary>
        public class Item
        {
            public int id;
            public string icon;
            public string task;
            public int currVal;
            public int goalVal;
            /// <summary>The active value the quest gives.</summary>
            public int reward;
            public bool finish;
        }
    }
}
