using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>Board game spin bar and spins left (game_notify_monopoly_info).</summary>
    public class MsgMonopolyInfo
    {
        public int spinBarValue;
        public int spinBarTotal;
        public int spinLeft;
    }

    /// <summary>Board game map (game_monopoly_map).</summary>
    public class MsgMonopolyMap
    {
        public int code;
        public int pos;
        public int mission_id;
        public List<JToken> finalRewards;
        public List<JToken> missionRewards;
        public List<JToken> pointers;
        public List<JToken> transfers;
        public List<JToken> rewards;
        public int fianlIndex;
        public JToken addition;
        public int activityLeftSeconds;
    }

    /// <summary>Board game move after a spin (game_monopoly_move).</summary>
    public class MsgMonopolyMove
    {
        public int code;
        public int spinNum;
        public JToken cur_mission_prize;
        public List<JToken> move_list;
        public List<JToken> move_rewards;
    }

    /// <summary>Board game daily task state (game_monopoly_task_notify).</summary>
    public class MsgMonopolyNotifyDailyReward
    {
        public int code;
        public int dayUseCount;
        public int totalCount;
        public bool recvFlag;
        public List<JToken> items;
        public int leftSeconds;
        public int task_id;
    }

    /// <summary>Board game daily task reward claimed (game_monopoly_task_get).</summary>
    public class MsgMonopolyGetDailyReward
    {
        public int code;
        public List<JToken> items;
    }
}
