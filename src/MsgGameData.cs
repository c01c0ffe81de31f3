using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>game_data: the user's data of one game (gameId 28 or 9999).</summary>
    public class MsgGameData
    {
        public int gameId;
        public GData gdata;

        /// <summary>The game's data; each game id fills its own part.</summary>
        public class GData
        {
            public int checkIn;
            public bool isNewYearCheckInOpen;
            public int fishFirst;
            public int autoHallNotice;
            public bool achievement_open;
            public int isNewWeaponForgeOpen;
            public int wx_share_multi_boss;
            public int wx_share_multi_caishen;
            public int penny;
            public int gunCrgId;
            public List<int> rareGunLists;
            public Dictionary<string, int> rareGunDict;
            public int dressWing;
            public bool inGoldenPig;
            public int gLv;
            public bool isMonthMember;
            public int monthMemRemainDays;
            public bool monthMemCanCheckin;
            public int lotteryFishNum;
            public long lotteryPool;
            /// <summary>Item counts by client item id (game 28).</summary>
            public Dictionary<int, int> items;
            public bool isCertification;
            public bool isNeedBindNumber;
        }
    }

    /// <summary>game_get_game_config: one config table, chosen by configType.</summary>
    public class MsgGameConfig
    {
        public string configType;
        public Dictionary<int, string> configs;
        public List<int> guns;
        public List<int> wings;
        public JToken nianRewards;
    }

    /// <summary>module_tip_update: module red-dot notifications, by module name (above 0: pending).</summary>
    public class MsgGameNotify
    {
        public Dictionary<string, int> modules;
    }

    /// <summary>module_tip_report: the answer to a module's report that it was seen.</summary>
    public class MsgGameNotifyReport
    {
        public string module;
    }
}
