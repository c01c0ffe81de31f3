namespace Fish
{
    /// <summary>gup: a seat's weapon was upgraded.</summary>
    public class MsgWeaponUpgrade
    {
        public int reason;
        public int seatId;
        public int gLv;
        public Consume consume;
        public Gain gain;

        public class Consume
        {
            public int dmd;
        }

        public class Gain
        {
            public int chip;
        }
    }

    /// <summary>wpForge: weapon forge result.</summary>
    public class MsgWeaponForge
    {
        public int reason;
        public int level;
    }

    /// <summary>game_weapon_privilege: weapon privilege info.</summary>
    public class MsgWeaponPrivilege
    {
    }
}
