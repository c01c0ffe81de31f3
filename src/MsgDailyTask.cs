using System.Collections.Generic;

namespace Fish
{
    /// <summary>daily_quest_update: the daily quests, the active value and the claimed boxes.</summary>
    public class MsgDailyTaskUpdate
    {
        public int totalValue;
        public List<Item> list;
        public List<int> gotReward;

        /// <summary>One quest: its id (a numeric string) and progress.</summary>
        public class Item
        {
            public string Id;
            public int v;
        }
    }

    /// <summary>daily_quest_reward: a claimed activity box and its gifts.</summary>
    public class MsgDailyTaskReward
    {
        public List<int> gotReward;
        public List<MsgGiftItem> gifts;
        public int rewardLevel;
        public int position_id;
    }
}
