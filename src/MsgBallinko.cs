using System.Collections.Generic;

namespace Fish
{
    /// <summary>game_get_pinball_info: the ballinko balls, chips and bucket pool.</summary>
    public class MsgBallinkoInfo
    {
        public int ballNum;
        public int chipNum;
        public List<int> bucketPool;
    }

    /// <summary>game_get_pinball_path: one ballinko drop and its path.</summary>
    public class MsgBallinkoReward
    {
        public int code;
        public int startPos;
        public int endPos;
        public int ballNum;
        public int totalChip;
        public string path;
    }
}
