using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The table mini game: its info as the server last sent it, and the card each seat started
    /// with.
    /// </summary>
    public class MiniGame
    {
        public static MiniGame Inst = new MiniGame();

        public MsgMiniGameInfo info;
        /// <summary>Seat id to the card its mini game started with.</summary>
        public Dictionary<int, int> cards = new Dictionary<int, int>();

        public void SetMiniGameInfo(MsgMiniGameInfo msg)
        {
            info = msg;
        }

        public void MiniGameStart(MsgMiniGameStart msg)
        {
            cards[msg.seatId] = msg.cardId;
        }
    }
}
