using System.Collections.Generic;

namespace Fish
{
    /// <summary>dragonplate_get: a seat caught the dragon plate fish.</summary>
    public class MsgDragonPlate
    {
        public int seatId;
        public int fishId;
        public List<int> scores;
        public int index;
        public int gain;
    }

    /// <summary>drill_get: a seat caught the drill fish.</summary>
    public class MsgDrillGet
    {
        public long userId;
        public int seatId;
        public int fishId;
    }

    /// <summary>drill_fire: a seat fires its drill (x, y in percent of the screen).</summary>
    public class MsgDrillFire
    {
        public int reason;
        public int seatId;
        public float x;
        public float y;
        public int drillFishId;
    }

    /// <summary>drill_hit: the drill hits a fish (isCatched 1 when caught).</summary>
    public class MsgDrillHit
    {
        public int seatId;
        public int fishId;
        public int isCatched;
        public List<MsgCommonItem> items;
        public int weaponId;
    }

    /// <summary>drill_over: a seat's drill ends.</summary>
    public class MsgDrillOver
    {
        public int seatId;
        public int drillFishId;
    }

    /// <summary>drill_explode: the drill explodes; items maps fish id to chips.</summary>
    public class MsgDrillExplode
    {
        public long userId;
        public int seatId;
        public float x;
        public float y;
        public Dictionary<int, int> items;
        public int gain;
        public int drillFishId;
        public int weaponId;
    }

    /// <summary>drammer_get: a seat caught the hammer fish.</summary>
    public class MsgHammerGet
    {
        public int seatId;
        public int fishId;
    }

    /// <summary>drammer_fire: the hammer bursts; items maps fish id to chips.</summary>
    public class MsgHammerFire
    {
        public int seatId;
        public int gain;
        public Dictionary<int, int> items;
        public int weaponId;
    }
}
