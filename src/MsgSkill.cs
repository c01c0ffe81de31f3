using System.Collections.Generic;

namespace Fish
{
    /// <summary>sbomb_get: a super bomb was picked up from a fish.</summary>
    public class MsgSbombGet
    {
        public int seatId;
        public int fishId;
        public int burstTimes;
    }

    /// <summary>sbomb_locs: where the super bombs are.</summary>
    public class MsgSbombLoc
    {
        public List<List<float>> locs;
    }

    /// <summary>sbomb_burst: a super bomb burst; chips won per fish id.</summary>
    public class MsgSbombBurst
    {
        public int seatId;
        public int weaponId;
        public Dictionary<int, int> items;
        public List<float> loc;
        public int gain;
    }

    /// <summary>magicLamp: summon skill result (OnMsgSkillSummon).</summary>
    public class MsgSummon
    {
        public int reason;
        public int seatId;
        public string str;
        public string groupId;
        public bool isUseDiamond;
    }

    /// <summary>skill_return: an item handed back after a skill.</summary>
    public class MsgSkillReturn
    {
        public MsgCommonItem item;
    }
}
