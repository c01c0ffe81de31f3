using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The signed-in player: who the client is on the server, the profile and fish-game data the
    /// server last sent, and the gold and diamonds it last counted (HandlerPlayerProperty shows
    /// the counts the effects have reached).
    /// </summary>
    public class Me
    {
        public static long userId;
        /// <summary>The event prefix for the next iOS tip callback; empty for the default one.</summary>
        public static string verifyEvent = "";

        public static string name = "";
        public static int sex;
        public static string headUrl = "";
        public static int level;
        /// <summary>0 until the player's first game: it marks a new player.</summary>
        public static int exp;
        public static int vipLevel;
        public static int vipExp;
        public static int vipExpNext;
        /// <summary>Above 0 a super VIP, -1 when VIP level decides.</summary>
        public static int super_vip;
        public static long mobile;
        public static string createTime = "";

        /// <summary>The highest weapon level unlocked.</summary>
        public static int weaponId;
        /// <summary>The fury icon tier the fury button last showed.</summary>
        public static int furyLevel;
        public static bool isMonthMember;
        public static int monthMemRemainDays;
        public static bool monthMemCanCheckin;
        /// <summary>Whether paying a skill with diamonds asks first; the player can turn it off.</summary>
        public static bool isShowSkillUseDiamond = true;

        /// <summary>The age and charge limit code of the real-name check.</summary>
        public static int authenAge;
        public static int authenLimit;

        private static long gold;
        private static long diamond;

        /// <summary>Copies the profile of user_info.</summary>
        public static void SetUserInfo(MsgUserInfo msg)
        {
            MsgUserInfo.Udata u = msg.udata;
            if (u == null)
            {
                return;
            }
            name = u.name ?? "";
            sex = u.sex;
            headUrl = u.purl ?? "";
            level = u.level;
            exp = u.exp;
            vipLevel = u.vipLevel;
            vipExp = u.vipExp;
            vipExpNext = u.vipExpNext;
            super_vip = u.super_vip;
            gold = u.chip;
            diamond = u.diamond;
        }

        /// <summary>
        /// Copies the fish game's data (other games' game_data is left alone), then tells the
        /// lobby on the next frame, once every model has taken the message.
        /// </summary>
        public static void SetGameData(MsgGameData msg)
        {
            if (msg.gameId != Global.fishGameId || msg.gdata == null)
            {
                return;
            }
            weaponId = msg.gdata.gLv;
            isMonthMember = msg.gdata.isMonthMember;
            monthMemRemainDays = msg.gdata.monthMemRemainDays;
            monthMemCanCheckin = msg.gdata.monthMemCanCheckin;
            EventCenter.Post("evt_get_hall_gamedata_sucess");
        }

        /// <summary>
        /// Applies the fields of a chg message about this user (chip, diamond, exp, level and the
        /// VIP fields); a VIP change raises evt_vip_info_change.
        /// </summary>
        public static void ChangeData(MsgChg msg)
        {
            if (msg.userId != userId || msg.ud == null)
            {
                return;
            }
            JObject ud = msg.ud;
            gold = ud.Value<long?>("chip") ?? gold;
            diamond = ud.Value<long?>("diamond") ?? diamond;
            exp = ud.Value<int?>("exp") ?? exp;
            level = ud.Value<int?>("level") ?? level;
            bool vipChanged = ud["vipLevel"] != null || ud["vipExp"] != null || ud["vipExpNext"] != null;
            vipLevel = ud.Value<int?>("vipLevel") ?? vipLevel;
            vipExp = ud.Value<int?>("vipExp") ?? vipExp;
            vipExpNext = ud.Value<int?>("vipExpNext") ?? vipExpNext;
            if (vipChanged)
            {
                EventCenter.Trigger("evt_vip_info_change");
            }
        }

        public static void SetGold(long value)
        {
            gold = value;
        }

        public static long HandlerGetGold()
        {
            return gold;
        }

        public static long HandlerGetDiamond()
        {
            return diamond;
        }

        /// <summary>Forgets the signed-in user: every field back to its value before login.</summary>
        public static void ForceLogout()
        {
            userId = 0;
            name = "";
            sex = 0;
            headUrl = "";
            level = 0;
            exp = 0;
            vipLevel = 0;
            vipExp = 0;
            vipExpNext = 0;
            super_vip = 0;
            mobile = 0;
            createTime = "";
            weaponId = 0;
            furyLevel = 0;
            isMonthMember = false;
            monthMemRemainDays = 0;
            monthMemCanCheckin = false;
            authenAge = 0;
            authenLimit = 0;
            gold = 0;
            diamond = 0;
        }
    }
}
