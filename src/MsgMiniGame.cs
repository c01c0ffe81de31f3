using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>Mini game state (miniGame_info).</summary>
    public class MsgMiniGameInfo
    {
    }

    /// <summary>A seat starts the mini game (mini_game_start).</summary>
    public class MsgMiniGameStart
    {
        public int reason;
        public int seatId;
        public int cardId;
    }

    /// <summary>A mini game card draw (miniGame_draw).</summary>
    public class MsgMiniGameDraw
    {
        public int reason;
        public int isEnd;
        public int seatId;
        public int loc;
        public int win;
        public int totalWin;
        public JToken reward;
    }

    /// <summary>A mini game spin (miniGame_spin).</summary>
    public class MsgMiniGameSpin
    {
        public int reason;
        public int seatId;
        public int win;
        public int totalWin;
        public JToken reward;
    }
}
