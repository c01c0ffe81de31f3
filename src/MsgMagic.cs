using System.Collections.Generic;

namespace Fish
{
    /// <summary>Magic box state (game_get_magicbox_info).</summary>
    public class MsgMagicBoxInfo
    {
        public bool isOpen;
        public bool isRoundEnd;
        public bool hasGotSlotTime;
        public int slotTimes;
        public int dayLeftSeconds;
        public List<int> canUsePos;
        public List<int> usedPositions;
    }

    /// <summary>Magic box prizes by position (game_get_magicbox_rewards).</summary>
    public class MsgMagicRewardList
    {
        public List<rewardItem> rewardArr;
    }

    /// <summary>Magic box draw result (game_magicbox_slot).</summary>
    public class MsgMagicSlotResult
    {
        public rewardItem slotResult;
    }

    /// <summary>One magic box prize: its position and reward, in the info and draw messages.</summary>
    public class rewardItem
    {
        public int pos;
        public Reward reward;

        public class Reward
        {
            public string name;
            public int count;
        }
    }
}
