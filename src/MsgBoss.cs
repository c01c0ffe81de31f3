namespace Fish
{
    /// <summary>boss_warning: a boss is coming (no payload read).</summary>
    public class MsgBossWarning
    {
    }

    /// <summary>boss_clear: the boss is gone (no payload read).</summary>
    public class MsgBossClear
    {
    }

    /// <summary>boss_start: the boss appeared (no payload read).</summary>
    public class MsgBossStart
    {
    }

    /// <summary>game_get_golden_pig_lottery_record: the golden pig lottery record, passed whole with golden_pig_record.</summary>
    public class MsgAuPigBossUpdate
    {
    }
}
