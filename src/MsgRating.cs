namespace Fish
{
    /// <summary>Ask the player to rate the game (game_pop_tu_cao).</summary>
    public class MsgRatingPopup
    {
        public int source;
    }

    /// <summary>Rating feedback received (game_tu_cao).</summary>
    public class MsgRatingResult
    {
        public long userId;
    }
}
