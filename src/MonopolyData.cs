using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The board game event: spin bar, board map, the last move and the daily task, as the
    /// monopoly messages set them.
    /// </summary>
    public class MonopolyData
    {
        public static int spinBarValue;
        public static int spinBarTotal;
        public static int spinLeft;

        public static int chessIndex;
        /// <summary>The current mission, 1-based.</summary>
        public static int missionId;
        public static List<JToken> finalRewards;
        /// <summary>The prize of each mission, indexed by missionId - 1.</summary>
        public static List<JToken> mission_rewards;
        public static List<JToken> pointers;
        public static List<JToken> transfers;
        public static List<JToken> rewards;
        public static int finalPos;
        /// <summary>The board row of the final square; rows hold 10 squares.</summary>
        public static int row;
        public static JToken addition;
        public static int activityLeftSecond;

        public static int spin_num;
        public static List<JToken> move_list;
        public static List<JToken> move_rewards;

        public static int dailyRewardDayUseCount;
        public static int dailyRewardTotalCount;
        public static bool alreadyGet;
        public static JToken dailyRewardItem;
        public static int dailyRewardLeftSeconds;
        public static int dailyTaskId;
    }
}
