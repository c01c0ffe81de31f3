using System.Collections.Generic;

namespace Fish
{
    /// <summary>add_group: fish groups entering the table.</summary>
    public class MsgAddGroup
    {
        public List<Group> groups;

        /// <summary>One fish group: its type name, first fish id and enter time (server seconds).</summary>
        public class Group
        {
            public string grpId;
            public int fStartId;
            public double enT;
        }
    }

    /// <summary>catch_success: a fish was caught.</summary>
    public class MsgCatchSuccess
    {
        public int seatId;
        public int bulletId;
        public int fishId;
        public int weaponId;
        public List<MsgCommonItem> items;
        public float dirx;
        public float diry;
    }

    /// <summary>catch_failed: a catch was rejected; reason 3 is an invalid fish.</summary>
    public class MsgCatchFailed
    {
        public int reason;
        public int fishId;
        public int bulletId;
    }

    /// <summary>catch_boss: a boss was caught; rounds 0 means the final catch.</summary>
    public class MsgCatchBoss
    {
        public int seatId;
        public int fId;
        public int weaponId;
        public List<MsgCommonItem> items;
        public int rounds;
        public int gain;
        public bool isCarrierBall;
        public int awake_round;
    }
}
