using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The corsair event: the map and moves on it, the pirate hunt, the daily reward and the
    /// corsair item count, as the pirate messages set them.
    /// </summary>
    public class GameCorsairData
    {
        public static GameCorsairData inst = new GameCorsairData();

        public int level;
        public int mission;
        public int pos;
        public int score;
        public JArray map;
        public int totalGain;
        public List<int> levelGains;
        public int leftSeconds;

        public int moveType;
        /// <summary>The position before the last move, for the move animation.</summary>
        public int prePos;
        public int nextPos;
        /// <summary>The direction of the last move, in screen axes.</summary>
        public Vector2 dir;
        /// <summary>The items of the last move, attack or daily reward.</summary>
        public List<MsgCommonItem> rewardItems;

        public bool isOver;
        public long totalBlood;
        public long leftBlood;
        public long startTs;
        public int huntingLeftSeconds;
        public int hitTimes;
        public int type;
        public int round;
        public List<MsgCommonItem> pirateRewardItems;

        public int attackType;
        public bool isDouble;
        /// <summary>The damage of the last attack, doubled already when isDouble.</summary>
        public long hitValue;

        public int dailyRewardDayUseCount;
        public int dailyRewardTotalCount;
        public bool alreadyGet;
        public int dailyRewardLeftSeconds;
        public MsgCommonItem dailyRewardItem;

        public int itemCount;
        public int itemTotalCount;
        public int fishId;
        public bool isShowTip;
        public bool isGetItem;
    }
}
