using System.Collections.Generic;

namespace Fish
{
    /// <summary>game_fish_sync: the server clock (seconds) for the fish sync.</summary>
    public class MsgFishSync
    {
        public double nowServerTime;
    }

    /// <summary>leave: a player left the table.</summary>
    public class MsgLeave
    {
        public int userId;
        public int seatId;
        public bool isForce;
    }

    /// <summary>lvup: a player's level-up and its rewards.</summary>
    public class MsgLevelUp
    {
        public long userId;
        public int uLv;
        public Gain gain;

        /// <summary>The level-up rewards; items maps item id to count.</summary>
        public class Gain
        {
            public int chip;
            public int dmd;
            public Dictionary<int, int> items;
        }
    }

    /// <summary>lottery_task: a player's lottery draw.</summary>
    public class MsgLotteryTask
    {
        public int reason;
        public int userId;
        public int seatId;
        public Reward reward;

        /// <summary>The draw's level and prize.</summary>
        public class Reward
        {
            public int level;
            public int prize;
        }
    }

    /// <summary>gchg: a seat's weapon multiple changed.</summary>
    public class MsgGchg
    {
        public int reason;
        public int seatId;
        public int gLv;
    }

    /// <summary>fire_response: the server's answer to the local player's shot.</summary>
    public class MsgFireResponse
    {
        public int reason;
        public int bulletId;
        public int totalGold;
        public int gold;
        public int weaponId;
    }

    /// <summary>fire_broadcast: a seat's shot (x, y in percent of the screen).</summary>
    public class MsgFireBroadcast
    {
        public int seatId;
        public int bulletId;
        public int gold;
        public float x;
        public float y;
    }

    /// <summary>killedFishes: fish ids removed from the table.</summary>
    public class MsgKilledFishes
    {
        public List<int> fishes;
    }
}
