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

    /// <summary>module_tip_update: module red-dot notifications (no field is read).</summary>
    public class MsgGameNotify
    {
    }

    /// <summary>module_tip_report: a module red-dot report (no field is read).</summary>
    public class MsgGameNotifyReport
    {
    }
}
