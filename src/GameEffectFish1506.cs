namespace Fish
{
    /// <summary>
    /// The effects of boss 1506: GameEffectBossBase plays them from the boss's
    /// ct_boss_base_effect row.
    /// </summary>
    public class GameEffectFish1506 : GameEffectBossBase
    {
    }
}
