namespace Fish
{
    /// <summary>
    /// The signed-in player: who the client is on the server.
    /// </summary>
    public class Me
    {
        public static long userId;
        /// <summary>The event prefix for the next iOS tip callback; empty for the default one.</summary>
        public static string verifyEvent = "";
    }
}
