using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The achievement snapshot of the last game_get_achievement_info (main and sub categories,
    /// the details of each sub by sub id, the selected ids) and whether the entry is open.
    /// </summary>
    public class Achievement
    {
        public static readonly Achievement inst = new Achievement();

        public bool isShowAchievement;
        /// <summary>An AchievementListType value, set by the popup before it asks for a refresh.</summary>
        public int listType;
        public Dictionary<int, List<MsgAchievementInfo.AchieveSub.AchieveDetail>> achieveDetailsDict = new Dictionary<int, List<MsgAchievementInfo.AchieveSub.AchieveDetail>>();
        public List<MsgAchievementInfo.AchieveSub.AchieveDetail> mainAchieveDetails = new List<MsgAchievementInfo.AchieveSub.AchieveDetail>();
        public List<MsgAchievementInfo.AchieveMain> achieveMains = new List<MsgAchievementInfo.AchieveMain>();
        public List<MsgAchievementInfo.AchieveSub> achieveSubs = new List<MsgAchievementInfo.AchieveSub>();
        public int main_id;
        public int sub_id;
        public int achievement_id;
        public JToken legend;
    }
}
