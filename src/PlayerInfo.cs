
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// A player seated at the game table: who, which seat, gold, the weapon played and the highest
    /// unlocked, the cannon, and the running fury, lock and laser.
    /// </summary>
    public class PlayerInfo
    {
        /// <summary>A weapon level and what the weapon table gives for it.</summary>
        public class WeaponInfo
        {
            /// <summary>The lowest weapon level (RoomList sets it from the rooms).</summary>
            public static int minWeaponId;
            /// <summary>The highest weapon level of the game (set from the game data).</summary>
            public static int maxWeaponId;

            public int weaponId;
            public int multiple;
            public int costGold;
            /// <summary>Seconds between two shots.</summary>
            public float interval;

            public WeaponInfo(int weaponId)
            {
                Change(weaponId);
            }

            /// <summary>Sets the level and reads its multiple, cost and interval from the weapon table.</summary>
            public void Change(int weaponId)
            {
                this.weaponId = weaponId;
                Config.Weapon weapon = Config.GetWeapon(weaponId);
                multiple = weapon != null ? weapon.multiple : 0;
                costGold = weapon != null ? weapon.weaponCost : 0;
                interval = weapon != null ? weapon.cooldown : 0f;
            }
        }

        public long userId;
        public int seatId;
        public int level;
        public long gold;
        public int cannonId;
        public WeaponInfo curWeapon;
        public WeaponInfo maxWeapon;
        public bool isFury;
        public int lockFishId;
        public int laserSkillId;
        /// <summary>For a robot, the user whose client drives it; 0 otherwise.</summary>
        public long hostUserId;

        public PlayerInfo(MsgSit msg)
        {
            userId = msg.userId;
            seatId = msg.seatId;
            level = msg.uLv;
            gold = msg.gold;
            cannonId = msg.crgId;
            hostUserId = msg.hostUserId;
            curWeapon = new WeaponInfo(msg.gLv);
            maxWeapon = new WeaponInfo(msg.maxGLv);
        }

        /// <summary>Applies the user data of a chg message: chip (gold, raising gold_info_change) and level.</summary>
        public void ChangeData(JObject ud)
        {
            long? chip = ud.Value<long?>("chip");
            if (chip != null)
            {
                gold = chip.Value;
                EventCenter.Trigger("gold_info_change", userId, gold);
            }
            level = ud.Value<int?>("level") ?? level;
        }
    }
}
