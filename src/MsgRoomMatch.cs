using System.Collections.Generic;

namespace Fish
{
    /// <summary>Table match state (cmtbMatch_info).</summary>
    public class MsgRoomMatchInfo
    {
        /// <summary>The match id in the tournament config.</summary>
        public int matchConfigId;
        /// <summary>1 for the low-multiple match, 2 for the high one.</summary>
        public int level;
        /// <summary>0 before the start.</summary>
        public int matchState;
        /// <summary>The match runs and the player is in it.</summary>
        public bool isInMatch;
        /// <summary>Seconds until the start.</summary>
        public int timerLeft;
        /// <summary>Seconds left while the match runs.</summary>
        public int timeLong;
        /// <summary>Each seat's score.</summary>
        public List<RankData> ranks;

        public class RankData
        {
            public int sid;
            public int sc;
        }
    }

    /// <summary>Table match countdown starts (cmTbMatch_countDownStart).</summary>
    public class MsgRoomTournamentCountDownStart
    {
        /// <summary>Seconds until the start.</summary>
        public int timerLeft;
    }

    /// <summary>Table match starts (cmTbMatch_start).</summary>
    public class MsgRoomTournamentStart
    {
        /// <summary>Seconds the match runs.</summary>
        public int timeLong;
    }

    /// <summary>Table match countdown ends (cmTbMatch_countDownEnd).</summary>
    public class MsgRoomTournamentCountDownEnd
    {
        /// <summary>Seconds left in the match.</summary>
        public int timeLong;
    }

    /// <summary>Table match result (cmTbMatch_end).</summary>
    public class MsgRoomTournamentEnd
    {
        public int rank;
        public int score;
        public int tableRank;
        public string nextTime;
        /// <summary>The final ranking.</summary>
        public List<RMRankData> rankList;
    }

    /// <summary>A player's match score and rank (cmTbMatch_score).</summary>
    public class MsgRoomTournamentScore
    {
        /// <summary>The player's seat (RoomMatchScore finds the player by it).</summary>
        public int userId;
        public int rank;
        public int score;
    }

    /// <summary>Changed rows of the match ranking (cmTbMatch_rank).</summary>
    public class MsgRoomTournamentRank
    {
        public List<UpdateRMRank> rankList;
        public int loc;
        public int len;

        public class UpdateRMRank
        {
            public int index;
            public int rank;
            public int score;
        }
    }

    /// <summary>Table match reward (cmTbMatch_reward).</summary>
    public class MsgRoomTournamentReward
    {
        public long userId;
        public int code;
        public List<MsgGiftItem> msgGiftItems;
    }

    /// <summary>One row of the match end ranking (RoomMatchEndCell).</summary>
    public class RMRankData
    {
        public string id;
        public int rank;
        public int score;
    }
}
