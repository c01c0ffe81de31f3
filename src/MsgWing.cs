using System.Collections.Generic;

namespace Fish
{
    /// <summary>game_update_wing_info: owned wings and their expiry times.</summary>
    public class MsgUserWingInfo
    {
        public int code;
        public Dictionary<int, long> wingsInfo;
    }

    /// <summary>game_dressWing: a user dressed a wing.</summary>
    public class MsgWingDress
    {
        public int code;
        public long userId;
        public int wingId;
    }
}
