/*
 * Field-only shapes for free-coin messages. No values are checked or computed here.
 */
namespace Fish
{
    /// <summary>game_get_free_coin_info: free coin counters.</summary>
    public class MsgFreeCoinGetInfo
    {
        public int freeCoinCounter;
        public int rouletteCounter;
        public int diceCounter;
        public int freeCoinGain;
    }

    /// <summary>game_get_free_coin_rewards: a free coin reward.</summary>
    public class MsgFreeCoinReward
    {
        public int code;
        public int type;
        public int gain;
        public int artifactChip;
        public int vipLevel;
        public int vipReward;
        public int baseChip;
        public float factor;
        /// <summary>
        /// A nested object reference, which stays null when not set.
        /// </summary>
        public MsgArtifactAddition artifactItem;
    }
}
