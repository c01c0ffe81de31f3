using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The table's fish and bullet layer, in the game scene's 3D root. Its units are the view's,
    /// centred on the table, in the server's frame; SceneGame turns it half round for seats 3 and
    /// 4, and the positions it gives and takes (UI or view units) are as the player sees them.
    /// Each frame it brings in the fish of Game.fishManager whose time has come, takes out those
    /// at the end of their path, and fires the shots queued in Game.bulletManager: the local
    /// player's go to the server (fire) with a bullet id of its own, and every seat's fly as
    /// BulletNodes until they hit a fish.
    /// Events: fish_new (fish id, fish res id, last wave, FishWave), fish_die (fish id, fish res
    /// id, reason, seat), inner_fish_out_screen (fish id), inner_bullet_hit_fish (seat, bullet id,
    /// fish id, hit point as a fraction of the UI size), player_fire (user id, seat).
    /// </summary>
    public class GameView : MonoBehaviour
    {
        private const string FIRE_BUNDLE = "ui_fire";
        private const float MARK_FLY_TIME = 0.2f;

        public static GameView inst;

        private readonly Dictionary<int, FishView> fishes = new Dictionary<int, FishView>();
        private readonly HashSet<int> fishesInScreen = new HashSet<int>();
        private readonly List<BulletNode> bullets = new List<BulletNode>();
        /// <summary>The local player's bullet ids, each taken while its bullet flies.</summary>
        private readonly IDAllocator bulletIds = new IDAllocator(1, 100);
        private readonly HashSet<int> matchFishResIds = new HashSet<int>();
        private readonly Dictionary<int, GameObject> matchMarks = new Dictionary<int, GameObject>();
        private GameObject lockMark;
        private int lockMarkFishId;
        private Vector2 lockMarkFrom;
        private float lockMarkFlown;

        private void Awake()
        {
            inst = this;
        }

        private void OnDestroy()
        {
            if (inst == this)
            {
                inst = null;
            }
        }

        private void Update()
        {
            if (Game.fishManager == null || Game.bulletManager == null)
            {
                return;
            }
            BringInFishes();
            CheckFishes();
            FireShots();
            CheckBullets();
        }

        private void LateUpdate()
        {
            if (lockMark == null)
            {
                return;
            }
            Vector2 battery = ToLocal(Position.UI2View(Position.GetBatteryPositionUI(Position.GetRelativeSeat(Game.seatId))));
            FishView fish = GetFishByFishId(lockMarkFishId);
            if (fish == null)
            {
                lockMark.transform.localPosition = battery;
                return;
            }
            lockMarkFlown += Time.deltaTime;
            Vector2 target = fish.transform.localPosition;
            float t = Mathf.Clamp01(lockMarkFlown / MARK_FLY_TIME);
            lockMark.transform.localPosition = lockMarkFrom + (target - lockMarkFrom) * t;
        }

        // ---- fish ----

        private void BringInFishes()
        {
            double now = Utils.GetServerTimeElapse(Game.fishManager.frozenTime);
            foreach (FishWave wave in Game.fishManager.GetEntered(now))
            {
                if (!fishes.ContainsKey(wave.fishId))
                {
                    BringIn(wave);
                }
            }
        }

        private void BringIn(FishWave wave)
        {
            FishType type = FishType.Get(wave.fishResId);
            GameObject go = null;
            if (type == null || Path.Get(wave.pathId) == null)
            {
                Debug.LogWarning("fish " + wave.fishId + ": no kind " + wave.fishResId + " or path " + wave.pathId);
            }
            else
            {
                go = Asset.LoadPrefab(transform, type.bundle, type.prefab);
            }
            if (go == null)
            {
                // Left out for good, so it is not tried again every frame.
                Game.fishManager.DeleteByFishIds(new int[] { wave.fishId });
                return;
            }
            FishView fish = (FishView)go.GetComponent(type.view);
            if (fish == null)
            {
                fish = (FishView)go.AddComponent(type.view);
            }
            // Known before Init, so a fish whose Init fails is not brought in again.
            fishes[wave.fishId] = fish;
            fish.Init(wave.fishResId, wave.fishId, wave.enterTime, Game.fishManager.frozenTime, wave.pathId);
            if (matchFishResIds.Contains(wave.fishResId))
            {
                AddMatchMark(fish);
            }
            EventCenter.Trigger("fish_new", wave.fishId, wave.fishResId, wave.isLastWave, wave);
        }

        /// <summary>Takes out the fish at the end of their path; tells of those that left the screen.</summary>
        private void CheckFishes()
        {
            foreach (FishView fish in new List<FishView>(fishes.Values))
            {
                if (fish == null)
                {
                    continue;
                }
                if (fish.PathEnded)
                {
                    FishDie(fish.fishId, 2, 0, null, 0, 0);
                }
                else if (InScreen(fish.transform.localPosition))
                {
                    fishesInScreen.Add(fish.fishId);
                }
                else if (fishesInScreen.Remove(fish.fishId))
                {
                    EventCenter.Trigger("inner_fish_out_screen", fish.fishId);
                }
            }
        }

        /// <summary>The clock was synced: every fish is set where it now is.</summary>
        public void SyncFish(MsgFishSync msg)
        {
            foreach (FishView fish in fishes.Values)
            {
                fish.SyncTime(Game.fishManager.frozenTime);
            }
        }

        /// <summary>
        /// The fish is gone: reason 1 it escaped or was taken away, 2 its time is over, 3 seatId
        /// caught it (items its drop). It stops, plays its end (FishView.Die) and the death
        /// effects others start on fish_die, and is removed once they are over. (dirx, diry), the
        /// catch's direction, is not shown.
        /// </summary>
        public void FishDie(int fishId, int reason, int seatId, List<MsgCommonItem> items, float dirx, float diry)
        {
            if (Game.fishManager != null)
            {
                Game.fishManager.DeleteByFishIds(new int[] { fishId });
            }
            FishView fish;
            if (!fishes.TryGetValue(fishId, out fish))
            {
                return;
            }
            fishes.Remove(fishId);
            fishesInScreen.Remove(fishId);
            matchMarks.Remove(fishId);
            if (fish == null)
            {
                return;
            }
            fish.enabled = false;
            fish.Die(reason, seatId, items);
            EventCenter.Trigger("fish_die", fishId, fish.fishResId, reason, seatId);
            // Long enough for the slowest death effect (GameEffect's fade-out 2: 3.8 s).
            float removeIn = reason == 3 ? 4f : reason == 1 ? 2f : 0f;
            Destroy(fish.gameObject, removeIn);
        }

        public FishView GetFishByFishId(int fishId)
        {
            FishView fish;
            fishes.TryGetValue(fishId, out fish);
            // A destroyed fish comes back as a plain null.
            return fish != null ? fish : null;
        }

        /// <summary>Where the fish is on the UI as the player sees it; zero for a fish not here.</summary>
        public Vector2 GetFishPosUI(int fishId)
        {
            FishView fish = GetFishByFishId(fishId);
            if (fish == null)
            {
                return Vector2.zero;
            }
            return Position.View2UI(ToSeen(fish.transform.localPosition));
        }

        /// <summary>The fish at that point (view units, as seen), the one of highest priority where fish overlap; 0 for none.</summary>
        public int GetFishAtPosition(Vector2 ptView)
        {
            FishView fish = FishAt(ToLocal(ptView));
            return fish != null ? fish.fishId : 0;
        }

        private FishView FishAt(Vector2 pt)
        {
            FishView found = null;
            foreach (FishView fish in fishes.Values)
            {
                if (fish != null && fish.Contains(pt) && (found == null || Config.GetFishPriority(fish.fishResId) > Config.GetFishPriority(found.fishResId)))
                {
                    found = fish;
                }
            }
            return found;
        }

        public List<FishView> GetFishesInScreen()
        {
            List<FishView> inScreen = new List<FishView>();
            foreach (FishView fish in fishes.Values)
            {
                if (fish != null && InScreen(fish.transform.localPosition))
                {
                    inScreen.Add(fish);
                }
            }
            return inScreen;
        }

        /// <summary>
        /// The fish within radius of center (view units, as seen), spread over the range: at most
        /// one in each step-sized square, the nearest to the centre, nearest first.
        /// </summary>
        public List<int> GetFishesInRangeEvenly(Vector2 center, float radius, float step)
        {
            Vector2 c = ToLocal(center);
            Dictionary<(int, int), FishView> bySquare = new Dictionary<(int, int), FishView>();
            foreach (FishView fish in fishes.Values)
            {
                if (fish == null)
                {
                    continue;
                }
                Vector2 offset = (Vector2)fish.transform.localPosition - c;
                if (offset.magnitude > radius)
                {
                    continue;
                }
                (int, int) square = (Mathf.FloorToInt(offset.x / step), Mathf.FloorToInt(offset.y / step));
                FishView held;
                if (!bySquare.TryGetValue(square, out held) || Vector2.Distance(fish.transform.localPosition, c) < Vector2.Distance(held.transform.localPosition, c))
                {
                    bySquare[square] = fish;
                }
            }
            List<FishView> picked = new List<FishView>(bySquare.Values);
            picked.Sort((a, b) => Vector2.Distance(a.transform.localPosition, c).CompareTo(Vector2.Distance(b.transform.localPosition, c)));
            return picked.ConvertAll(fish => fish.fishId);
        }

        public void Freeze()
        {
            foreach (FishView fish in fishes.Values)
            {
                fish.Freeze();
            }
        }

        /// <summary>The freeze (server times) ended: the fish swim on, as much later on their paths as it lasted.</summary>
        public void Unfreeze(double frozenBgnTime, double releaseTime)
        {
            foreach (FishView fish in fishes.Values)
            {
                fish.enterTime += releaseTime - frozenBgnTime;
                fish.Unfreeze();
            }
        }

        // ---- marks ----

        /// <summary>
        /// Puts the local player's lock mark on that fish, or beside the player's battery waiting
        /// for one when fishId is 0. fromBattery: the mark flies there from the battery. lostFishId:
        /// a fish that is gone; when the mark is not on it, nothing changes.
        /// </summary>
        public void SetFishLockMark(int fishId, bool fromBattery, int lostFishId)
        {
            if (lostFishId != 0 && lostFishId != lockMarkFishId)
            {
                return;
            }
            if (lockMark == null)
            {
                lockMark = Asset.LoadPrefab(transform, "effect", "lock_target");
                if (lockMark == null)
                {
                    return;
                }
            }
            lockMarkFishId = fishId;
            lockMarkFrom = fromBattery ? ToLocal(Position.UI2View(Position.GetBatteryPositionUI(Position.GetRelativeSeat(Game.seatId)))) : (Vector2)lockMark.transform.localPosition;
            lockMarkFlown = fromBattery ? 0 : MARK_FLY_TIME;
        }

        public void ClearFishLockMark()
        {
            if (lockMark != null)
            {
                Destroy(lockMark);
                lockMark = null;
            }
            lockMarkFishId = 0;
        }

        /// <summary>Marks the fish of those kinds (a match's targets), the ones here and those to come.</summary>
        public void SetMatchMark(List<int> fishResIds)
        {
            ClearMatchMark();
            matchFishResIds.UnionWith(fishResIds);
            foreach (FishView fish in fishes.Values)
            {
                if (fish != null && matchFishResIds.Contains(fish.fishResId))
                {
                    AddMatchMark(fish);
                }
            }
        }

        public void ClearMatchMark()
        {
            foreach (GameObject mark in matchMarks.Values)
            {
                if (mark != null)
                {
                    Destroy(mark);
                }
            }
            matchMarks.Clear();
            matchFishResIds.Clear();
        }

        private void AddMatchMark(FishView fish)
        {
            GameObject mark = Asset.LoadPrefab(fish.transform, "effect", "match_mark");
            if (mark != null)
            {
                matchMarks[fish.fishId] = mark;
            }
        }

        // ---- bullets ----

        /// <summary>Fires every seat's queued shots; the local player's wait while all its ids fly.</summary>
        private void FireShots()
        {
            for (int seatId = 1; seatId <= 4; seatId++)
            {
                Game.BulletManager.Shot shot;
                while ((shot = Game.bulletManager.NextReady(seatId)) != null)
                {
                    PlayerInfo player = Game.players != null ? Game.players.Get(seatId) : null;
                    if (player == null)
                    {
                        Game.bulletManager.Reset(seatId);
                        break;
                    }
                    if (shot.bulletId == 0)
                    {
                        int id = bulletIds.Alloc();
                        if (id < 0)
                        {
                            break;
                        }
                        shot.bulletId = id;
                        FishView target = GetFishByFishId(shot.lockFishId);
                        Vector2 aim = target != null ? GetFishPosUI(shot.lockFishId) : Game.play.lastFirePtUI;
                        shot.ptUI = ToLocal(aim);
                        Vector2 percent = Position.Value2PercentUI(shot.ptUI);
                        NetCenter.FireVerify(Me.userId, Game.tableId, seatId, shot.weaponId, percent.x, percent.y, id);
                    }
                    Game.bulletManager.Fire(shot);
                    Shoot(player, shot);
                }
            }
        }

        private void Shoot(PlayerInfo player, Game.BulletManager.Shot shot)
        {
            Config.Cannon cannon = Config.GetCannon(player.cannonId) ?? Config.GetCannon(1);
            BulletNode bullet = cannon != null ? Asset.LoadPrefab<BulletNode>(transform, FIRE_BUNDLE, shot.isFury ? cannon.fury_bullet : cannon.fire_bullet) : null;
            if (bullet == null)
            {
                // Without its art the shot still flies and hits, as a bare bullet.
                bullet = new GameObject("bullet").AddComponent<BulletNode>();
                bullet.transform.SetParent(transform, false);
            }
            else
            {
                bullet.netBundle = FIRE_BUNDLE;
                bullet.netName = shot.isFury ? cannon.fury_bullet_node : cannon.fire_bullet_node;
            }
            Vector2 from = ToLocal(Position.UI2View(Position.GetFirePositionUI(Position.GetRelativeSeat(shot.seatId))));
            Vector2 way = Position.UI2View(shot.ptUI) - from;
            // A shot aimed at its own muzzle goes to the table's centre.
            if (way == Vector2.zero)
            {
                way = -from;
            }
            bullet.seatId = shot.seatId;
            bullet.bulletId = shot.bulletId;
            bullet.lockFishId = shot.lockFishId;
            bullet.direction = way / way.magnitude;
            bullet.speed = Position.UI2View(new Vector2(Config.GetWeaponSpeed(shot.weaponId), 0)).x;
            bullet.bounds = Position.UI2View(new Vector2(Position.halfUIWidth, Position.halfUIHeight));
            bullet.transform.localPosition = from;
            bullets.Add(bullet);
            if (shot.seatId == Game.seatId && cannon != null)
            {
                Audio.PlayEffect(shot.isFury ? cannon.fury_audio : cannon.fire_audio);
            }
            EventCenter.Trigger("player_fire", player.userId, shot.seatId);
        }

        /// <summary>
        /// A bullet on a fish (only its locked fish, while that is here) nets it: the fish flashes
        /// and the hit is told, for the shooter's client to have it verified.
        /// </summary>
        private void CheckBullets()
        {
            foreach (BulletNode bullet in bullets.ToArray())
            {
                if (bullet == null)
                {
                    bullets.Remove(bullet);
                    continue;
                }
                Vector2 pt = bullet.transform.localPosition;
                FishView locked = GetFishByFishId(bullet.lockFishId);
                FishView fish = locked != null ? (locked.Contains(pt) ? locked : null) : FishAt(pt);
                if (fish == null)
                {
                    continue;
                }
                bullets.Remove(bullet);
                bullet.Die(true);
                fish.OnBulletHit();
                if (bullet.seatId == Game.seatId)
                {
                    bulletIds.Free(bullet.bulletId);
                }
                else if (!RobotModel.isMyRobot(bullet.seatId))
                {
                    // No one here verifies another client's hits.
                    Game.bulletManager.RemoveFired(bullet.seatId, bullet.bulletId);
                }
                Vector2 percent = Position.Value2PercentUI(Position.View2UI(pt));
                EventCenter.Trigger("inner_bullet_hit_fish", bullet.seatId, bullet.bulletId, fish.fishId, percent);
            }
        }

        /// <summary>The seat's bullet of that id, or all its bullets for id 0, vanish (a refused shot, a player leaving).</summary>
        public void BulletDie(int seatId, int bulletId)
        {
            foreach (BulletNode bullet in bullets.ToArray())
            {
                if (bullet != null && bullet.seatId == seatId && (bulletId == 0 || bullet.bulletId == bulletId))
                {
                    bullets.Remove(bullet);
                    bullet.Die(false);
                    if (seatId == Game.seatId)
                    {
                        bulletIds.Free(bullet.bulletId);
                    }
                }
            }
            if (Game.bulletManager != null)
            {
                if (bulletId == 0)
                {
                    Game.bulletManager.Reset(seatId);
                }
                else
                {
                    Game.bulletManager.RemoveFired(seatId, bulletId);
                }
            }
        }

        // ---- frames ----

        private bool InScreen(Vector2 pt)
        {
            Vector2 half = Position.UI2View(new Vector2(Position.halfUIWidth, Position.halfUIHeight));
            return pt.x >= -half.x && pt.x <= half.x && pt.y >= -half.y && pt.y <= half.y;
        }

        /// <summary>A point of this layer as the player sees it (turned with the layer).</summary>
        private Vector2 ToSeen(Vector2 pt)
        {
            return transform.localRotation * new Vector3(pt.x, pt.y, 0);
        }

        /// <summary>A point as the player sees it, in this layer's (the server's) frame.</summary>
        private Vector2 ToLocal(Vector2 pt)
        {
            return Quaternion.Inverse(transform.localRotation) * new Vector3(pt.x, pt.y, 0);
        }
    }
}
