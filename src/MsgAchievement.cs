using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>game_get_achievement_info: the whole achievement snapshot.</summary>
    public class MsgAchievementInfo
    {
        public Dictionary<int, List<AchieveSub.AchieveDetail>> detailsDict;
        public List<AchieveSub.AchieveDetail> mainAchieveDetails;
        public List<AchieveMain> achieveMains;
        public List<AchieveSub> achieveSubs;
        public int main_id;
        public int sub_id;
        public int active_achievement_id;
        public JToken legend;

        /// <summary>A main category row.</summary>
        public class AchieveMain
        {
            public int main_id;
            public string name;
        }

        /// <summary>A sub-category row.</summary>
        public class AchieveSub
        {
            public int main_id;
            public int sub_id;
            public string name;

            /// <summary>
            /// One achievement of a sub-category, claimed by its id; state 0 is in progress, 1
            /// claimable, 2 claimed.
            /// </summary>
            public class AchieveDetail
            {
                public int achievement_id;
                public string title;
                public int achievement_point;
                public int state;
            }
        }
    }

    /// <summary>game_achievement_open: the achievement entry is turned on (no payload read).</summary>
    public class MsgAchievementOpen
    {
    }

    /// <summary>game_get_achievement_reward: result of claiming an achievement reward.</summary>
    public class MsgAchievementReward
    {
        public int code;
        public List<MsgCommonItem> rewards;
        public MsgAchievementInfo.AchieveSub.AchieveDetail achieveDetail;
        public int curAchievementId;
        public int addAchievementPoint;
    }

    /// <summary>game_get_achievement_detail: an achievement was unlocked.</summary>
    public class MsgAchievementUnlock
    {
        public int main_id;
        public int sub_id;
        public int achievement_point;
        public string icon;
        public string title;
    }
}
