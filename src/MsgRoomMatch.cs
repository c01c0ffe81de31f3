using System.Collections.Generic;

namespace Fish
{
    /// <summary>Table match state (cmtbMatch_info).</summary>
    public class MsgRoomMatchInfo
    {
        public class RankData
        {
            public int sid;
            public int sc;
        }
    }

    /// <summary>Table match countdown starts (cmTbMatch_countDownStart).</summary>
    public class MsgRoomTournamentCountDownStart
    {
    }

    /// <summary>Table match starts (cmTbMatch_start).</summary>
    public class MsgRoomTournamentStart
    {
    }

    /// <summary>Table match countdown ends (cmTbMatch_countDownEnd).</summary>
    public class MsgRoomTournamentCountDownEnd
    {
    }

    /// <summary>Table match result (cmTbMatch_end).</summary>
    public class MsgRoomTournamentEnd
    {
        public int rank;
        public int score;
        public int tableRank;
        public string nextTime;
    }

    /// <summary>A player's match score and rank (cmTbMatch_score).</summary>
    public class MsgRoomTournamentScore
    {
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
    }

    /// <summary>One row of the match end ranking (RoomMatchEndCell).</summary>
    public class RMRankData
    {
        public string id;
        public int rank;
        public int score;
    }
}
