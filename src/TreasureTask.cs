namespace Fish
{
    /// <summary>
    /// The treasure task of the game room: whether one is under way (from its ready stage to its
    /// finish).
    /// </summary>
    public class TreasureTask
    {
        public static bool inTreasureTask;
    }
}
