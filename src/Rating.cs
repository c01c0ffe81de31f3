namespace Fish
{
    /// <summary>
    /// The rate-the-game prompt: the server asks for it with a source (positive: the boss and
    /// jackpot effects then open the rating popup); showMessageBox is set while a rating sent
    /// waits for its thanks.
    /// </summary>
    public static class Rating
    {
        /// <summary>Why the server asks for a rating, as it numbers it; None when it does not.</summary>
        public enum Source
        {
            None = 0,
        }

        public static Source source;
        public static bool showMessageBox;
    }
}
