using System.Collections.Generic;

namespace Fish
{
    /// <summary>Palm skill won from a fish (rulaishenzhang_get).</summary>
    public class MsgRuLaiShenZhangStart
    {
        public int seatId;
        public int fishId;
        public int rounds;
        public int chip;
    }

    /// <summary>Palm skill strike: fish id to chips won (rulaishenzhang_fire).</summary>
    public class MsgRuLaiShenZhangFire
    {
        public int seatId;
        public int gain;
        public int weaponId;
        public Dictionary<int, int> items;
    }
}
