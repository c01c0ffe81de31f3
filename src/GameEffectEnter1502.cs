namespace Fish
{
    /// <summary>
    /// The entrance of boss 1502: GameEffectEnter plays the prefab named as its node (1502_effect).
    /// </summary>
    public class GameEffectEnter1502 : GameEffectEnter
    {
    }
}
