using System.Collections.Generic;

namespace Fish
{
    /// <summary>Fish caught by a boss's round attack: fish id to its items (round_catch_gain).</summary>
    public class MsgRoundCatchGain
    {
        public int seatId;
        public int fId;
        public int round;
        public long chip;
        public Dictionary<int, List<MsgCommonItem>> catchFishes;
    }

    /// <summary>Fish caught by the phoenix explosion: fish id to its items (fire_phoenix_dead).</summary>
    public class MsgPhoenixExplode
    {
        public int seatId;
        public int fId;
        public int round;
        public long chip;
        public Dictionary<int, List<MsgCommonItem>> catchFishes;
    }
}
