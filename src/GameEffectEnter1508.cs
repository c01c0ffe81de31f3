namespace Fish
{
    /// <summary>
    /// The entrance of boss 1508: GameEffectEnter plays the prefab named as its node (1508_effect).
    /// </summary>
    public class GameEffectEnter1508 : GameEffectEnter
    {
    }
}
