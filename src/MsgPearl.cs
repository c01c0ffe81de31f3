using System.Collections.Generic;

namespace Fish
{
    /// <summary>Whether the pearl event dock shows (game_peal_present_open_check).</summary>
    public class MsgPearlGameShowDock
    {
        public bool isOpen;
    }

    /// <summary>Pearl task progress, or a pearl drop from a fish when fish_id is set (game_notify_peal_task_info).</summary>
    public class MsgPearlGiftTaskInfo
    {
        public int fish_id;
        public float drop_num;
        public int countdown_sec;
        public TaskInfo taskInfo;

        public MsgPearlGiftTaskInfo() { }

        public MsgPearlGiftTaskInfo(TaskInfo taskInfo, int countdown_sec, int fish_id)
        {
            this.taskInfo = taskInfo;
            this.countdown_sec = countdown_sec;
            this.fish_id = fish_id;
        }
    }

    /// <summary>Pearl task reward claimed, with the next task (game_peal_present_reward).</summary>
    public class MsgPearlPresentReward
    {
        public bool success;
        public List<Reward> rewards;
        public int countdown_sec;
        public TaskInfo task_info;

        public class Reward
        {
            public string name;
            public int count;
        }
    }

    /// <summary>One pearl task: pearls collected and needed, and its reward items (in the pearl task messages).</summary>
    public class TaskInfo
    {
        public int task_id;
        public float current_peal_count;
        public int require_peal_count;
        public List<Item> items;

        public class Item
        {
            public string name;
            public int count;
        }
    }

    /// <summary>One pearl bankrupt gift pack (MsgPearlBankruptGift.giftList, game_peal_present_discount_gift_info).</summary>
    public class MsgPearBankruptGiftInfo
    {
        public string product_id;
        public int exchange_count;
        public int buy_limit;
        public int buy_count;
        public List<Item> list;

        public class Item
        {
            public string name;
            public int count;
        }
    }

    /// <summary>Bankrupt present part of the pearl bankrupt gift messages (game_peal_present_discount_gift_info, game_peal_present_free_discount_rewards).</summary>
    public class SmBankruptPresent
    {
    }
}
