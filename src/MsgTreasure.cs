using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// cmptt_task_ready/start/finish/rank: a treasure task stage. The rank stage holds the seats'
    /// ranks, the finish the rewards each seat's treasure brings.
    /// </summary>
    public class MsgTreasureTask
    {
        public List<SeatRank> ranks;
        public List<SeatReward> rewards;

        public class SeatRank
        {
            public int seatId;
            public int rank;
        }

        public class SeatReward
        {
            public int seatId;
            public int gold;
            public int diamond;
        }
    }
}
