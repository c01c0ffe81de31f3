using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The growth gift packages of the last growth_gift_info; packages stays null until it arrives.
    /// </summary>
    public class GrowthGiftData
    {
        public static GrowthGiftData inst = new GrowthGiftData();

        public List<MsgGrowthGiftInfo.Package> packages;
        public bool finished;
    }
}
