namespace Fish
{
    /// <summary>
    /// The table's jackpot: the pool and how many bosses the player has caught towards a draw.
    /// The game view adds each boss catch; a draw resets both.
    /// </summary>
    public class Lottery
    {
        /// <summary>Boss catches that open a draw (the game view offers the draw to a bankrupt player at 5).</summary>
        public const int lotteryNeedFish = 5;

        public static readonly Lottery inst = new Lottery();

        public int lotteryFishNum;
        public long lotteryPool;

        /// <summary>Takes the fish game's jackpot state of game_data.</summary>
        public void SetLotteryData(MsgGameData msg)
        {
            if (msg.gameId != Global.fishGameId || msg.gdata == null)
            {
                return;
            }
            lotteryFishNum = msg.gdata.lotteryFishNum;
            lotteryPool = msg.gdata.lotteryPool;
        }
    }
}
