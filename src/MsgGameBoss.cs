namespace Fish
{
    /// <summary>dragonKing_ballSkillEffect: the dragon king's ball skill (no field is read).</summary>
    public class MsgDragonKingBall
    {
    }

    /// <summary>dragonKing_bossEnd: the dragon king boss ended (no field is read).</summary>
    public class MsgDragonKingEnd
    {
    }

    /// <summary>fortune_boss_update: the fortune boss's level and progress.</summary>
    public class MsgFortuneBoss
    {
        public int level;
        public int type;
        public int value;
        public int maxValue;
    }

    /// <summary>game_co_lottery_pool: the golden pig's lottery pool.</summary>
    public class MsgGameCoLotteryPool
    {
        public long pool;
    }
}
