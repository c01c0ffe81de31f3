using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The game table the player sits at: room, table and this player's seat, the seated players
    /// and the local player's skill state, from table_info until Release.
    /// </summary>
    public class Game
    {
        /// <summary>The seated players by seat.</summary>
        public class PlayerList
        {
            private readonly Dictionary<int, PlayerInfo> seats = new Dictionary<int, PlayerInfo>();

            /// <summary>The local user's player, or null when not seated.</summary>
            public PlayerInfo me
            {
                get { return Get(Me.userId); }
            }

            /// <summary>The player at that seat, or null.</summary>
            public PlayerInfo Get(int seatId)
            {
                seats.TryGetValue(seatId, out PlayerInfo player);
                return player;
            }

            /// <summary>The player with that user id, or null.</summary>
            public PlayerInfo Get(long userId)
            {
                foreach (PlayerInfo player in seats.Values)
                {
                    if (player.userId == userId)
                    {
                        return player;
                    }
                }
                return null;
            }

            /// <summary>Seats the player of a sit message (replacing whoever sat there) and returns it.</summary>
            public PlayerInfo PlayerEnter(MsgSit msg)
            {
                PlayerInfo player = new PlayerInfo(msg);
                seats[player.seatId] = player;
                return player;
            }

            public void PlayerLeave(MsgLeave msg)
            {
                seats.Remove(msg.seatId);
            }
        }

        /// <summary>The local player's running skills and last aim.</summary>
        public class PlayState
        {
            public bool isSkillAuto;
            public bool isSkillLock;
            public bool isSkillFury;
            public bool isSkillFrozen;
            public bool isSkillLaser;
            public bool isSkillDrill;
            /// <summary>Server time the first of the running freezes began; 0 when none runs.</summary>
            public double frozenBgnTime;
            public Vector2 lastFirePtUI;
        }

        public static int roomId;
        public static int tableId;
        public static int seatId;
        /// <summary>Null when not at a table.</summary>
        public static PlayerList players;
        /// <summary>Null when not at a table.</summary>
        public static PlayState play;
        public static bool playing;

        /// <summary>Takes the table of table_info: ids, seat, the seated players, a fresh skill state.</summary>
        public static void Init(MsgTableInfo msg)
        {
            roomId = msg.roomId;
            tableId = msg.tableId;
            seatId = msg.seatId;
            players = new PlayerList();
            if (msg.players != null)
            {
                foreach (MsgSit sit in msg.players)
                {
                    players.PlayerEnter(sit);
                }
            }
            play = new PlayState();
            playing = true;
        }

        /// <summary>Leaves the table: no room, table, seat, players or skill state.</summary>
        public static void Release()
        {
            playing = false;
            roomId = 0;
            tableId = 0;
            seatId = 0;
            players = null;
            play = null;
        }
    }
}
