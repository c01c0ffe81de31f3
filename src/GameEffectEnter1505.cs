namespace Fish
{
    /// <summary>
    /// The entrance of boss 1505: GameEffectEnter plays its own enter prefab (1505_enterEffect),
    /// not the boss effect prefab.
    /// </summary>
    public class GameEffectEnter1505 : GameEffectEnter
    {
    }
}
