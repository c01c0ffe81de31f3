namespace Fish
{
    /// <summary>table_info: the table the player entered.</summary>
    public class MsgTableInfo
    {
        public double nowServerTime;
        public double tStartTime;
    }

    /// <summary>sit: a player sat down at the table.</summary>
    public class MsgSit
    {
    }

    /// <summary>table_chat: a seat sent a chat emoji.</summary>
    public class MsgTableChat
    {
        public int seatId;
        public string msg;
    }

    /// <summary>table_smile: a seat sent an interactive emote to another seat.</summary>
    public class MsgTableSmile
    {
        public int code;
        public string str;
        public int seatId;
        public int toSeatId;
        public int smileId;
    }
}
