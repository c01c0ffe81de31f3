using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The growth fund: whether it is bought, and the server's reward tables for cannon upgrades
    /// and for the fund.
    /// </summary>
    public class ActivityGrowthBigGift
    {
        public static ActivityGrowthBigGift inst = new ActivityGrowthBigGift();

        public bool isUnlock;
        public JToken gunUpReward;
        public JToken growUpFundReward;
    }
}
