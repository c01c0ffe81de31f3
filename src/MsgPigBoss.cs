namespace Fish
{
    /// <summary>Golden pig boss state (goldenPigInfo).</summary>
    public class MsgPigBossInfo
    {
    }

    /// <summary>Golden pig boss appears (game_gold_pig_start).</summary>
    public class MsgPigBossStart
    {
    }

    /// <summary>Golden pig boss kill reward (game_golden_pig_kill_reward).</summary>
    public class MsgPigBossKillReward
    {
        public int code;
        public int seatId;
        public int rewardChip;
    }
}
