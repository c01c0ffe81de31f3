using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The table match (coin contest) of the current room: its config, the countdown to its start,
    /// the time left while it runs, the seats' scores and the final ranking.
    /// </summary>
    public class RoomMatch
    {
        public static RoomMatch inst = new RoomMatch();
        public static RoomMatch Inst
        {
            get { return inst; }
        }

        /// <summary>The match id in the tournament config.</summary>
        public int matchConfigId;
        /// <summary>1 for the low-multiple match, 2 for the high one.</summary>
        public int roomTournamentLevel;
        /// <summary>The server's state: 0 before the start; the views also show the entry tip on -1.</summary>
        public int matchState;
        /// <summary>The match runs and the player is in it.</summary>
        public bool _isInRoomMatch;
        /// <summary>Seconds until the start.</summary>
        public int timerLeft;
        /// <summary>Seconds left while the match runs.</summary>
        public int timeLong;
        public List<MsgRoomMatchInfo.RankData> _rankInfoList = new List<MsgRoomMatchInfo.RankData>();
        /// <summary>The final ranking, from the end message.</summary>
        public List<RMRankData> _rankList = new List<RMRankData>();

        /// <summary>Stores the match state on entering the table and tells the match view.</summary>
        public void SetRoomMatchInfo(MsgRoomMatchInfo msg)
        {
            matchConfigId = msg.matchConfigId;
            roomTournamentLevel = msg.level;
            matchState = msg.matchState;
            _isInRoomMatch = msg.isInMatch;
            timerLeft = msg.timerLeft;
            timeLong = msg.timeLong;
            _rankInfoList = msg.ranks ?? new List<MsgRoomMatchInfo.RankData>();
            EventCenter.Trigger("show_rmatch_data_ready");
        }

        public void SetRoomMatchCountDown(MsgRoomTournamentCountDownStart msg)
        {
            matchState = 0;
            timerLeft = msg.timerLeft;
        }

        public void SetRoomMatchStart(MsgRoomTournamentStart msg)
        {
            _isInRoomMatch = true;
            timerLeft = 0;
            timeLong = msg.timeLong;
        }

        public void SetRoomMatchCountDownEnd(MsgRoomTournamentCountDownEnd msg)
        {
            timeLong = msg.timeLong;
        }

        public void SetRoomMatchEnd(MsgRoomTournamentEnd msg)
        {
            _isInRoomMatch = false;
            timeLong = 0;
            _rankInfoList.Clear();
            _rankList = msg.rankList ?? new List<RMRankData>();
        }

        /// <summary>Forgets the match when the game scene goes.</summary>
        public void ReleaseRoomMatch()
        {
            matchConfigId = 0;
            roomTournamentLevel = 0;
            matchState = 0;
            _isInRoomMatch = false;
            timerLeft = 0;
            timeLong = 0;
            _rankInfoList = new List<MsgRoomMatchInfo.RankData>();
            _rankList = new List<RMRankData>();
        }

        /// <summary>Seconds as "mm:ss"; below zero reads "00:00".</summary>
        public string FormatTime(int seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
        }
    }
}
