namespace Fish
{
    /// <summary>
    /// The free coin activity: the counters of game_get_free_coin_info and the last reward of
    /// game_get_free_coin_rewards, split into its parts.
    /// </summary>
    public class ActivityFreeCoin
    {
        public static ActivityFreeCoin inst = new ActivityFreeCoin();

        public int coinSeconds;
        public int rouletteCounter;
        public int diceCounter;
        /// <summary>The chips free coins have brought in.</summary>
        public int coinGain;

        public int type;
        /// <summary>The last reward's chips without the artifact bonus.</summary>
        public int gain;
        public int vipLevel;
        public int vipReward;
        public int baseChip;
        public float factor;
        public MsgArtifactAddition msgArtifactAddition;
        public int artifactChip;

        /// <summary>
        /// Adds the reward just stored (its gain and artifact bonus) to the chips free coins have
        /// brought in, so the panel shows the sum without asking the server again.
        /// </summary>
        public void SetReward()
        {
            coinGain += gain + artifactChip;
        }
    }
}
