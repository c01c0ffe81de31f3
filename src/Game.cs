using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The game table the player sits at: room, table and this player's seat, the seated players,
    /// the local player's skill state, the table's fish and the seats' shots, from table_info until
    /// Release.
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

        /// <summary>
        /// The fish the server has sent to the table (add_group), by fish id, until they are
        /// caught or taken away or their path ends; GameView brings each in when it enters. Enter
        /// times are table times, in seconds since the table started as Utils.GetServerTimeElapse
        /// counts them.
        /// </summary>
        public class FishManager
        {
            private readonly Dictionary<int, FishWave> waves = new Dictionary<int, FishWave>();
            /// <summary>Server time (s) the first of the running freezes began; 0 when none runs.</summary>
            public double frozenTime;

            /// <summary>
            /// Takes in the fish of a group (a Track) entering at that table time, the first with
            /// fStartId and the next ones counting on. A boss group raises track_coming (its name).
            /// </summary>
            public void Cache(string groupType, int fStartId, double enterTime)
            {
                List<FishWave> track = Track.GetWaves(groupType);
                if (track == null)
                {
                    Debug.LogWarning("no fish track " + groupType);
                    return;
                }
                foreach (FishWave w in track)
                {
                    FishWave wave = new FishWave();
                    wave.fishId = fStartId + w.fishId;
                    wave.fishResId = w.fishResId;
                    wave.pathId = w.pathId;
                    wave.enterTime = enterTime + w.enterTime;
                    wave.isLastWave = w.isLastWave;
                    waves[wave.fishId] = wave;
                }
                if (groupType.IndexOf("boss") != -1)
                {
                    EventCenter.Trigger("track_coming", groupType);
                }
            }

            /// <summary>The fish of that id, or null.</summary>
            public FishWave GetByFishId(int fishId)
            {
                FishWave wave;
                waves.TryGetValue(fishId, out wave);
                return wave;
            }

            /// <summary>
            /// The fish that have entered by that table time, in no order; those whose path has
            /// ended by then are dropped.
            /// </summary>
            public List<FishWave> GetEntered(double time)
            {
                DropEnded(time);
                List<FishWave> entered = new List<FishWave>();
                foreach (FishWave wave in waves.Values)
                {
                    if (wave.enterTime <= time)
                    {
                        entered.Add(wave);
                    }
                }
                return entered;
            }

            /// <summary>Drops the fish whose path has ended by the synced clock (the sync's server time, or the freeze's).</summary>
            public void SyncFish(MsgFishSync msg)
            {
                DropEnded(Utils.GetServerTimeElapse(frozenTime > 0 ? frozenTime : msg.nowServerTime));
            }

            private void DropEnded(double time)
            {
                List<int> ended = new List<int>();
                foreach (FishWave wave in waves.Values)
                {
                    Path path = Path.Get(wave.pathId);
                    if (path == null || time >= wave.enterTime + path.times[path.times.Count - 1])
                    {
                        ended.Add(wave.fishId);
                    }
                }
                DeleteByFishIds(ended.ToArray());
            }

            /// <summary>A freeze began at that server time; the first of overlapping ones counts.</summary>
            public void Freeze(double frozenTime)
            {
                if (this.frozenTime == 0)
                {
                    this.frozenTime = frozenTime;
                }
            }

            /// <summary>The freeze ended: every fish enters as much later as it lasted.</summary>
            public void Unfreeze(double frozenBgnTime, double releaseTime)
            {
                foreach (FishWave wave in waves.Values)
                {
                    wave.enterTime += releaseTime - frozenBgnTime;
                }
                frozenTime = 0;
            }

            public void DeleteByFishIds(int[] fishIds)
            {
                foreach (int fishId in fishIds)
                {
                    waves.Remove(fishId);
                }
            }

            /// <summary>Drops every fish of that kind (a caught boss's later passes).</summary>
            public void DeleteByFishResId(int fishResId)
            {
                List<int> ids = new List<int>();
                foreach (FishWave wave in waves.Values)
                {
                    if (wave.fishResId == fishResId)
                    {
                        ids.Add(wave.fishId);
                    }
                }
                DeleteByFishIds(ids.ToArray());
            }
        }

        /// <summary>
        /// The shots of each seat: ready ones, queued for GameView to fire, and the ids of fired
        /// ones still flying (until their hit is reported, or they die).
        /// </summary>
        public class BulletManager
        {
            /// <summary>
            /// A queued shot. bulletId is 0 for the local player's own shot, which gets its id and
            /// its aim (ptUI) when it fires; other seats' shots come with both, ptUI in UI units of
            /// the server's (unturned) table.
            /// </summary>
            public class Shot
            {
                public int seatId;
                public int bulletId;
                public bool isFury;
                public int weaponId;
                public int lockFishId;
                public Vector2 ptUI;
            }

            private readonly Dictionary<int, List<Shot>> ready = new Dictionary<int, List<Shot>>();
            private readonly Dictionary<int, List<int>> fired = new Dictionary<int, List<int>>();

            /// <summary>
            /// Queues a shot with the weapon it is fired with. The broadcast of the local player's
            /// own shot is left out: that bullet has flown since it was fired.
            /// </summary>
            public void Cache(int seatId, int bulletId, bool isFury, PlayerInfo.WeaponInfo weapon, int lockFishId, Vector2 ptUI)
            {
                if (bulletId > 0 && seatId == Game.seatId)
                {
                    return;
                }
                Shot shot = new Shot();
                shot.seatId = seatId;
                shot.bulletId = bulletId;
                shot.isFury = isFury;
                shot.weaponId = weapon.weaponId;
                shot.lockFishId = lockFishId;
                shot.ptUI = ptUI;
                Ready(seatId).Add(shot);
            }

            /// <summary>Drops the seat's queued shots locked on that fish.</summary>
            public void RemoveCache(int seatId, int fishId)
            {
                Ready(seatId).RemoveAll(shot => shot.lockFishId == fishId);
            }

            public void RemoveFired(int seatId, int bulletId)
            {
                Fired(seatId).Remove(bulletId);
            }

            public int GetReadyLength(int seatId)
            {
                return Ready(seatId).Count;
            }

            public int GetFireLength(int seatId)
            {
                return Fired(seatId).Count;
            }

            /// <summary>Forgets the seat's queued and flying shots.</summary>
            public void Reset(int seatId)
            {
                Ready(seatId).Clear();
                Fired(seatId).Clear();
            }

            /// <summary>The seat's first queued shot, or null.</summary>
            public Shot NextReady(int seatId)
            {
                List<Shot> shots = Ready(seatId);
                return shots.Count > 0 ? shots[0] : null;
            }

            /// <summary>The shot is flying now, under its bullet id.</summary>
            public void Fire(Shot shot)
            {
                Ready(shot.seatId).Remove(shot);
                Fired(shot.seatId).Add(shot.bulletId);
            }

            private List<Shot> Ready(int seatId)
            {
                List<Shot> shots;
                if (!ready.TryGetValue(seatId, out shots))
                {
                    shots = new List<Shot>();
                    ready[seatId] = shots;
                }
                return shots;
            }

            private List<int> Fired(int seatId)
            {
                List<int> ids;
                if (!fired.TryGetValue(seatId, out ids))
                {
                    ids = new List<int>();
                    fired[seatId] = ids;
                }
                return ids;
            }
        }

        public static int roomId;
        public static int tableId;
        public static int seatId;
        /// <summary>Null when not at a table.</summary>
        public static PlayerList players;
        /// <summary>Null when not at a table.</summary>
        public static PlayState play;
        public static bool playing;
        /// <summary>Null when not at a table.</summary>
        public static FishManager fishManager;
        /// <summary>Null when not at a table.</summary>
        public static BulletManager bulletManager;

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
            fishManager = new FishManager();
            bulletManager = new BulletManager();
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
            fishManager = null;
            bulletManager = null;
        }
    }
}
