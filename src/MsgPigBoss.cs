namespace Fish
{
    /// <summary>Golden pig boss state (goldenPigInfo): state 0 none, 1 coming, 2 out; pool the lottery pool.</summary>
    public class MsgPigBossInfo
    {
        public int state;
        public long pool;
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
        public int fishId;
        public int rewardChip;
    }
}
