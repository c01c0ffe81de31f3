using System.Collections.Generic;

namespace Fish
{
    /// <summary>focus_use / storm_use: a seat starts the lock or fury skill.</summary>
    public class MsgLockUse
    {
        public int reason;
        public int seatId;
        public string str;
        public bool isUseDiamond;
    }

    /// <summary>focus_fish / storm_fish: a seat locks a fish.</summary>
    public class MsgLockFish
    {
        public int seatId;
        public int fId;
    }

    /// <summary>focus_release / storm_release: a seat's lock or fury skill ends.</summary>
    public class MsgLockRelease
    {
        public int seatId;
    }

    /// <summary>skill_freeze: a seat freezes the fish.</summary>
    public class MsgFreeze
    {
        public int reason;
        public int seatId;
        public string str;
        public double frozenTime;
        public bool isUseDiamond;
    }

    /// <summary>freeze_release: the freeze ends.</summary>
    public class MsgFreezeRelease
    {
        public double releaseTime;
    }

    /// <summary>laser_use: a seat starts the laser skill.</summary>
    public class MsgLaserUse
    {
        public int reason;
        public int seatId;
        public string str;
        public int skillId;
    }

    /// <summary>laser_shot: a seat fires its laser (x, y in percent of the screen).</summary>
    public class MsgLaserShot
    {
        public int seatId;
        public float x;
        public float y;
    }

    /// <summary>laser_penetrate: the laser hits a fish.</summary>
    public class MsgLaserHit
    {
        public int seatId;
        public int fId;
        public bool isCatched;
        public List<MsgCommonItem> items;
    }

    /// <summary>laser_release: a seat's laser ends.</summary>
    public class MsgLaserEnd
    {
        public int seatId;
        public int win;
    }
}
