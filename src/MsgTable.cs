using System.Collections.Generic;

namespace Fish
{
    /// <summary>table_info: the table the player entered, the player's seat and the seated players.</summary>
    public class MsgTableInfo
    {
        public double nowServerTime;
        public double tStartTime;
        public int roomId;
        public int tableId;
        public int seatId;
        public List<MsgSit> players;
    }

    /// <summary>
    /// sit: a player sat down at the table (also each seat of table_info). gLv is the weapon
    /// played, maxGLv the highest unlocked, crgId the cannon; hostUserId, for a robot, is the user
    /// whose client drives it.
    /// </summary>
    public class MsgSit
    {
        public long userId;
        public int seatId;
        public int uLv;
        public long gold;
        public int gLv;
        public int maxGLv;
        public int crgId;
        public long hostUserId;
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
