namespace Fish
{
    /// <summary>The robots at the table that this client drives.</summary>
    public static class RobotModel
    {
        /// <summary>Whether the seat holds a robot driven by this client.</summary>
        public static bool isMyRobot(int seatId)
        {
            if (Game.players == null)
            {
                return false;
            }
            PlayerInfo player = Game.players.Get(seatId);
            return player != null && player.userId != Me.userId && player.hostUserId == Me.userId;
        }
    }
}
