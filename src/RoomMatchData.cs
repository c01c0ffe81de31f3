/*
 * Holds static display text for the room match UI: match names, tips, reward labels and end-screen
 * labels, each a List<string> of exactly three entries, plus two static fields. All members are
 * public and static, so any code can read or replace them.
 */
using System.Collections.Generic;

namespace Fish
{
    public class RoomMatchData
    {
        public static bool _isNoShiWu;
        /// <summary>
        /// Starts at 0, a valid position in every list below, since each list holds exactly three
        /// entries.
        /// </summary>
        public static int roomMatchIdx = 0;

        public static List<string> _nameList = new List<string>() { "金币争夺赛", "金币争夺赛", "金币争夺赛" };
        public static List<string> _roomMatchComName = new List<string>() { "金币赛", "金币赛", "金币赛" };

        public static List<string> _freezeTipList = new List<string>()
        {
            "抱歉，当前为金币争夺赛时间，无法使用冰冻，请稍后再试",
            "抱歉，当前为金币争夺赛时间，无法使用冰冻，请稍后再试",
            "抱歉，当前为金币争夺赛时间，无法使用冰冻，请稍后再试"
        };

        public static List<string> _leaveRoomTipList = new List<string>()
        {
            "您真的想退出房间吗？马上就要开始金币争夺赛了哦！",
            "您真的想退出房间吗？马上就要开始金币争夺赛了哦！",
            "您真的想退出房间吗？马上就要开始金币争夺赛了哦！"
        };

        /// <summary>
        /// Reward labels are display strings made of a name, "*" and a count; nothing in this class
        /// parses them.
        /// </summary>
        public static List<string> _30beiNo2Reward = new List<string>() { "金币*80000", "金币*80000", "金币*80000" };
        public static List<string> _30beiNo1Reward = new List<string>() { "激光I*1", "激光I*1", "激光I*1" };
        public static List<string> _300beiNo2Reward = new List<string>() { "激光I*1", "激光I*1", "激光I*1" };
        public static List<string> _300beiNo1Reward = new List<string>() { "激光III*1", "激光III*1", "激光III*1" };

        public static List<string> _30beiEnterTip = new List<string>() { "快来赢取 激光大奖吧", "快来赢取 激光大奖吧", "快来赢取 激光大奖吧" };
        public static List<string> _300beiEnterTip = new List<string>() { "快来赢取 激光大奖吧", "快来赢取 激光大奖吧", "快来赢取 激光大奖吧" };
        public static List<string> _30beiEnterTipName = new List<string>() { "金币争夺赛", "金币争夺赛", "金币争夺赛" };
        public static List<string> _300beiEnterTipName = new List<string>() { "金币争夺赛", "金币争夺赛", "金币争夺赛" };
        public static List<string> _enterTipSlogon = new List<string>() { "激光，加油吧", "激光，加油吧", "激光，加油吧" };

        public static List<string> _30beiReadyReward = new List<string>() { "激光I", "激光I", "激光I" };
        public static List<string> _300beiReadyReward = new List<string>() { "激光III", "激光III", "激光III" };

        /// <summary>
        /// These two lists are the only ones whose three entries differ from each other, so the
        /// chosen position changes what is shown only here.
        /// </summary>
        public static List<string> _30beiEndName = new List<string>() { "2元", "2元", "5元" };
        public static List<string> _300beiEndName = new List<string>() { "金币", "5元", "10元" };
    }
}
