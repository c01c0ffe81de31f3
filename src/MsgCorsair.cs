using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>game_get_pirate_mission: the corsair map and, while a pirate is out, the hunt state.</summary>
    public class MsgCorsairMap
    {
        public int level;
        public int mission;
        public int pos;
        public int score;
        public JArray nodes;
        public int totalGain;
        public List<int> levelGains;
        public int leftSeconds;
        public bool isPirate;
        public bool isOver;
        public long totalBlood;
        public long hurt;
        public long startTs;
        public int huntingLeftSeconds;
        public int hitTimes;
        public int type;
        public int round;
        public List<MsgCommonItem> pirateItems;
    }

    /// <summary>game_pirate_move: result of a corsair move; code 0 is success.</summary>
    public class MsgCorsairMove
    {
        public int code;
        public int moveType;
        public int nextPos;
        public float dirX;
        public float dirY;
        public List<MsgCommonItem> items;
        public bool isPirate;
        public long totalBlood;
        public long hurt;
        public long startTs;
        public int leftSeconds;
        public int hitTimes;
        public int type;
        public int round;
        public bool isOver;
        public List<MsgCommonItem> pirateItems;
    }

    /// <summary>game_attack_pirate: result of attacking the pirate; code 0 is success.</summary>
    public class MsgCorsairHuntingAttack
    {
        public int code;
        public int attackType;
        public bool isDouble;
        public long hitValue;
        public long leftBlood;
        public List<MsgCommonItem> items;
    }

    /// <summary>game_notify_pirate_daily_reward: the corsair daily reward state; items holds at least one item.</summary>
    public class MsgCorsairNotifyDailyReward
    {
        public int dayUseCount;
        public int totalCount;
        public bool recvFlag;
        public int leftSeconds;
        public List<MsgCommonItem> items;
    }

    /// <summary>game_get_pirate_daily_reward: result of claiming the corsair daily reward; code 0 is success.</summary>
    public class MsgCorsairGetDailyReward
    {
        public int code;
        public List<MsgCommonItem> items;
    }

    /// <summary>game_notify_pirate_info: the corsair item count and drop tip.</summary>
    public class MsgCorsairNotifyItem
    {
        public int itemCount;
        public int itemTotalCount;
        public int fishId;
        public bool isShowTip;
        public bool isGetReward;
    }
}
