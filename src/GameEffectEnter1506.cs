namespace Fish
{
    /// <summary>
    /// The entrance of boss 1506: GameEffectEnter plays its own enter prefab (1506_enterEffect),
    /// not the boss effect prefab.
    /// </summary>
    public class GameEffectEnter1506 : GameEffectEnter
    {
    }
}
