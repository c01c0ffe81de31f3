namespace Fish
{
    /// <summary>
    /// The entrance of boss 1501: GameEffectEnter plays the prefab named as its node (1501_effect).
    /// </summary>
    public class GameEffectEnter1501 : GameEffectEnter
    {
    }
}
