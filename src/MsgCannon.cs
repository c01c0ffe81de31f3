using System.Collections.Generic;

namespace Fish
{
    /// <summary>game_activeGunCrg: the cannons a user has unlocked and the one in use.</summary>
    public class MsgActiveGun
    {
        public int gameId;
        public long userId;
        public int crgId;
        public List<int> activeGuns;
    }

    /// <summary>game_chgGunCrg and chgGunCrg: a user changed cannon; reason 0 is success.</summary>
    public class MsgChangeGun
    {
        public int reason;
        public long userId;
        public int seatId;
        public int crgId;
    }
}
