namespace Fish
{
    /// <summary>
    /// The coin flight of GameEffectGoldFly without gold behind it: the coins burst out of the fish
    /// and fly to the seat the same way, the number above them is the fish's score ("x20"), and
    /// no balance changes when they land.
    /// </summary>
    public class GameEffectGoldFlyFake : GameEffectGoldFly
    {
        public int fishScore;

        protected override string NumberText()
        {
            return fishScore > 0 ? "x" + fishScore : null;
        }
    }
}
