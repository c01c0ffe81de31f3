namespace Fish
{
    /// <summary>
    /// The game table the player sits at: room, table and this player's seat.
    /// </summary>
    public class Game
    {
        public static int roomId;
        public static int tableId;
        public static int seatId;
    }
}
