using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The arena (tournament): whether the player is in an arena game and its bullets left, and
    /// the lobby data the arena popups read.
    /// </summary>
    public class Arena
    {
        public static Arena inst = new Arena();

        /// <summary>Set when the game scene enters an arena room.</summary>
        public static bool inArena;
        /// <summary>Bullets left in the arena game; firing stops at 0 while inArena.</summary>
        public static int leftBullet;

        public List<JObject> matchList;
        public MsgArenaInfo arenaInfo;
        /// <summary>Null until the first reward list, which opens the reward popup.</summary>
        public MsgArenaRewardList matchRewardInfo;
    }
}
