/*
 * Drives an automatic shooter for one seat. While this client is the robot's host, a timer-driven
 * Update picks a target point or a locked fish and sends fire-verify requests, and hit events are
 * turned into catch-verify requests. Fire starts a 1/60 timer and a one-shot stop timer; FireStop
 * removes both and resets the shared state, and it runs from that stop timer, from a drill
 * message, or when the player has vanished. Set_lock_stat events switch the lock mode in fireType,
 * which Update reads on every pass. Bullet ids come from idAllocator, are freed when a hit is
 * reported and are reset on stop, while skill shots, laser penetration and lock choices go out as
 * table_call skill messages.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Fish
{
    public class Robot
    {
        bool isFiring = false;
        /// <summary>
        /// Tick of the last fire request sent by CacheFire; Update compares it with the weapon
        /// interval to space out shots.
        /// </summary>
        long lastCacheTime = 0;
        long robotId = 0;
        /// <summary>
        /// 0 fires at a random spot, 1 locks the highest-scoring fish on screen, 2 does the same
        /// but with the fury flag; set by Fire and by lock events.
        /// </summary>
        int fireType = 0;
        /// <summary>
        /// Fish currently targeted, 0 meaning none; cleared when that fish dies, on unlock and in
        /// FireStop.
        /// </summary>
        int curLockFishId = 0;
        /// <summary>
        /// User id of the client that drives this robot; isMyRobot only passes when it equals
        /// Me.userId.
        /// </summary>
        public long hostUserId = 0;
        public int seatId = 0;
        /// <summary>
        /// Tick when firePos was last chosen; 0 forces a new random spot on the next request.
        /// </summary>
        long lastGetPosTime = 0;
        /// <summary>
        /// Seconds the current firePos is kept, redrawn between 3.5 and 13 with each new spot.
        /// </summary>
        float delayTime;
        Vector2 firePos;
        /// <summary>
        /// Static, so it is shared by all robots and overwritten by each new one, holding the id of
        /// the robot built most recently.
        /// </summary>
        static long lastRobotId = 0;
        /// <summary>
        /// Hands out fire ids for FireVerify; an id comes back through Free when its bullet hits,
        /// and Reset in FireStop drops all of them.
        /// </summary>
        IDAllocator idAllocator = new IDAllocator(1, 80);
        int drillFishId = 0;
        public Robot(long id, int sid)
        {
            robotId = id;
            seatId = sid;
            lastRobotId = robotId;

            // Subscriptions made here last until Destroy, which only the unlock path calls when
            // the robot's player is gone.
            Init();
        }

        /// <summary>
        /// Each listener added here has a matching Ignore in Destroy, so a new listener needs its
        /// pair there too.
        /// </summary>
        private void Init()
        {
            EventCenter.Listen("inner_bullet_hit_fish", OnEventBulletHitFish);
            EventCenter.Listen(RobotEvent.EVT_ROBOT_FIRE_VERIFY, OnEventFireVerify);
            EventCenter.Listen(RobotEvent.EVT_ROBOT_LASER_HIT_FISH, OnEventLaserHit);
            NetCenter.Listen("drill_get", OnMsgDrillGet);  // 钻头被拿走
            EventCenter.Listen("set_lock_stat", OnEventSetLock);
            EventCenter.Listen("fish_die", OnEventFishDie);
        }

        void Destroy()
        {
            EventCenter.Ignore("inner_bullet_hit_fish", OnEventBulletHitFish);
            EventCenter.Ignore(RobotEvent.EVT_ROBOT_FIRE_VERIFY, OnEventFireVerify);
            EventCenter.Ignore(RobotEvent.EVT_ROBOT_LASER_HIT_FISH, OnEventLaserHit);
            EventCenter.Ignore("set_lock_stat", OnEventSetLock);
            NetCenter.Ignore("drill_get", OnMsgDrillGet);
            EventCenter.Ignore("fish_die", OnEventFishDie);
        }

        void OnEventFishDie(params object[] arr)
        {
            // arr[0] is the dead fish's id. Only the fish this robot is locked on matters: its
            // cached bullets for this seat are dropped and the lock is cleared, so the next lock
            // search picks another fish.
            int fishId = (int)arr[0];
            if (fishId == curLockFishId)
            {
                Game.bulletManager.RemoveCache(seatId, fishId);
                curLockFishId = 0; 
            }
        }

        void OnEventSetLock(params object[] arr)
        {
            // arr[0] is the seat and arr[1] whether locking is on; events for other seats are
            // ignored.
            int sid = (int)arr[0];
            if (seatId != sid) return;
            var isLock = (bool)arr[1];
            // Locking picks a target at once, which also sends the lock message, and switches
            // Update to fire type 1.
            if (isLock)
            {
                //锁鱼
                curLockFishId = FindLockFishId();
                fireType = 1;
            }
            else
            {
                curLockFishId = 0;
                var player = Game.players.Get(robotId);
                if (player == null)
                {
                    // With no player left for this robot, all event and network listeners are
                    // removed, and the lock stays cleared.
                    Destroy();
                    return;
                }

                player.lockFishId = 0;
                fireType = 0;
            }
        }

        void OnMsgDrillGet(object obj)
        {
            // Only a drill message for this robot's seat stops firing.
            var msg = (MsgDrillGet)obj;
            if (msg.seatId != seatId) return;
            FireStop();
        }

        /// <summary>
        /// True only for this robot's own user id, and only on the client whose user is the host,
        /// so other clients never send requests for it.
        /// </summary>
        bool isMyRobot(long userId)
        {
            if (userId != robotId) return false;
            if (hostUserId != Me.userId) return false;
            return true;
        }

        public void OnEventFireVerify(params object[] arr)
        {
            // arr holds the user id, fire id and UI position. The request goes out under Me.userId
            // but with the robot player's seat and weapon, and the position is sent as a screen
            // percentage.
            long userId = (long)arr[0];
            int fireId = (int)arr[1];
            Vector2 posUI = (Vector2)arr[2];

            var player = Game.players.Get(userId);
            if (!isMyRobot(userId)) return;

            Vector2 posPercent = Position.Value2PercentUI(posUI);
            NetCenter.FireVerify(Me.userId, Game.tableId, player.seatId, player.curWeapon.weaponId,
             posPercent.x, posPercent.y, fireId);
        }

        /// <summary>
        /// Ids 5106 to 5109 go to UseLaser and 5110 to UseNbomb; any other id does nothing.
        /// </summary>
        public void UseSkill(int skillType)
        {
            switch (skillType)
            {
                case 5106:
                case 5107:
                case 5108:
                case 5109:
                    UseLaser(skillType);
                    break;
                case 5110:
                    UseNbomb(skillType);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Sends a shot request for the skill at the current random fire spot as x and y
        /// percentages in a loc array; UseLaser builds the same message.
        /// </summary>
        void UseNbomb(int skillId)
        {
            // The spot is reused while its hold time lasts, so successive skill shots can land on
            // the same point.
            firePos = GetRandomFirePosWithRandomTime();
            Vector2 posPercent = Position.Value2PercentUI(firePos);
            var arr = new JArray();
            arr.Add(posPercent.x);
            arr.Add(posPercent.y);

            var w = new NetSender.JObjectWrapper("table_call", "skill");
            w.SetParam("userId", Me.userId);
            w.SetParam("gameId", Global.fishGameId);
            w.SetParam("clientId", Global.clientId);
            w.SetParam("roomId", Game.roomId);
            w.SetParam("tableId", Game.tableId);
            w.SetParam("seatId", seatId);
            w.SetParam("subAction", "shot");
            w.SetParam("skillId", skillId);
            w.SetParam("loc", arr);
            NetCenter.Send(w.jobj);
        }

        void UseLaser(int skillId)
        {
            firePos = GetRandomFirePosWithRandomTime();
            Vector2 posPercent = Position.Value2PercentUI(firePos);
            var arr = new JArray();
            arr.Add(posPercent.x);
            arr.Add(posPercent.y);

            var w = new NetSender.JObjectWrapper("table_call", "skill");
            w.SetParam("userId", Me.userId);
            w.SetParam("gameId", Global.fishGameId);
            w.SetParam("clientId", Global.clientId);
            w.SetParam("roomId", Game.roomId);
            w.SetParam("tableId", Game.tableId);
            w.SetParam("seatId", seatId);
            w.SetParam("subAction", "shot");
            w.SetParam("skillId", skillId);
            w.SetParam("loc", arr);
            NetCenter.Send(w.jobj);
        }

        /// <summary>
        /// Cancels the pending auto-stop and the Update timer, clears the lock and raises
        /// battery_unlock_fish for this seat. Setting lastGetPosTime to 0 makes the next shot pick
        /// a fresh spot, and resetting idAllocator drops the ids of bullets still in flight.
        /// </summary>
        public void FireStop()
        {
            Timers.inst.Remove(OnCancelFire);
            curLockFishId = 0;
            EventCenter.Trigger("battery_unlock_fish", seatId);
            lastGetPosTime = 0;
            idAllocator.Reset();
            Timers.inst.Remove(Update);
        }

        void OnEventLaserHit(params object[] arr)
        {
            // arr holds the skill id, fish id and seat. For this seat only, the fish the laser
            // passed through is reported with a penetrate sub-action.
            int skillId = (int)arr[0];
            int fishId = (int)arr[1];
            int sid = (int)arr[2];

            if (sid != seatId) return;
            var w = new NetSender.JObjectWrapper("table_call", "skill");
            w.SetParam("userId", Me.userId);
            w.SetParam("gameId", Global.fishGameId);
            w.SetParam("clientId", Global.clientId);
            w.SetParam("roomId", Game.roomId);
            w.SetParam("tableId", Game.tableId);
            w.SetParam("seatId", seatId);
            w.SetParam("subAction", "penetrate");
            w.SetParam("skillId", skillId);
            w.SetParam("fId", fishId);
            NetCenter.Send(w.jobj);
        }

        void OnEventBulletHitFish(params object[] arr)
        {
            // arr[0] is the seat, arr[1] the bullet id, arr[2] the fish id and arr[3] the blast
            // position. The local seatId here holds the event's seat, not the field.
            int bulletId = (int)arr[1];
            int seatId = (int)arr[0];
            int fishId = (int)arr[2];
            Vector2 blastPos = (Vector2)arr[3];

            if (Game.players == null) return;
            // The player is looked up with the event's seat value and then checked through its
            // user id to be this robot.
            var player = Game.players.Get(seatId);
            if (player == null) return;
            // Only the robot's host verifies its catches.
            if (!isMyRobot(player.userId)) return;

            // The bullet id goes back to the allocator and leaves the fired list before the catch
            // is sent, so a later shot can reuse it.
            idAllocator.Free(bulletId);
            Game.bulletManager.RemoveFired(seatId, bulletId);
            NetCenter.CatchVerify(Me.userId, Game.tableId, seatId, bulletId,
             player.curWeapon.weaponId, fishId, blastPos.x, blastPos.y);
        }

        /// <summary>
        /// Starts Update on a 1/60 timer and schedules one call to OnCancelFire after interval. Any
        /// earlier pending stop is removed first, so calling Fire again restarts that countdown.
        /// </summary>
        public void Fire(int type, int interval)
        {
            Timers.inst.Add(1f / 60, -1, Update);

            fireType = type;

            Timers.inst.Remove(OnCancelFire);
            Timers.inst.Add(interval, 0, OnCancelFire);
        }

        void OnCancelFire(object obj)
        {
            FireStop();
        }

        /// <summary>
        /// The random spot is kept for a random 3.5 to 13 seconds, drawn with each new spot, before
        /// a new one is picked. A lastGetPosTime of 0 always forces a new pick.
        /// </summary>
        Vector2 GetRandomFirePosWithRandomTime()
        {
            // delayTime is in seconds and is scaled by 1000 for the tick comparison; with
            // delayTime 5.2, a new spot is drawn once more than 5200 ticks have passed.
            if (lastGetPosTime == 0 || Utils.Tick - lastGetPosTime > (delayTime * 1000))
            {
                firePos = GetRandomFirePos();
                lastGetPosTime = Utils.Tick;
                delayTime = Random.Range(3.5f, 13f);
            }
            return firePos;
        }

        /// <summary>
        /// Picks a point centred on 0 within three quarters of the half width and four fifths of
        /// the half height; with a half width of 800, x falls between -600 and 600.
        /// </summary>
        public static Vector2 GetRandomFirePos()
        {
            Vector2 vec2 = new Vector2();
            vec2.x = Random.Range(-Position.halfUIWidth * 3 / 4, Position.halfUIWidth * 3 / 4);  // 3 / 4
            vec2.y = Random.Range(-Position.halfUIHeight * 4 / 5, Position.halfUIHeight * 4 / 5);  // 4 / 5
            return vec2;
        }

        void Update(object obj)
        {
            // Runs on every timer pass but only acts on the host's client during play. A missing
            // player stops firing, while too little gold for the current weapon or a weapon above
            // the player's max only skips this pass.
            if (!isMyRobot(robotId)) return;
            if (!Game.playing) return;
            var player = Game.players.Get(robotId);
            if (player == null)
            {
                FireStop();
                return;
            }
            if (player.gold < player.curWeapon.costGold) return;

            if (player.curWeapon.weaponId > player.maxWeapon.weaponId) return;

            // Called for its side effect: it refreshes firePos once the hold time has run out.
            GetRandomFirePosWithRandomTime();

            // 0.1667 s between shots while speed-up is on, otherwise the weapon's own interval.
            // With an interval of 0.3, this gives 300, so no shot goes out until 300 ticks after
            // lastCacheTime.
            var interval = 0.1667;
            if (Wing.inst.speedUp == false)
            {
                interval = player.curWeapon.interval;
            }
            if (lastCacheTime + (long)(interval * 1000) > Utils.Tick) return;
            switch (fireType)
            {
                case 0:
                    CacheFire(0, firePos);
                    break;
                case 1:
                    // The target is re-checked on each pass: FindLockFishId keeps the current fish
                    // while it is on screen and otherwise chooses and announces a new one.
                    curLockFishId = FindLockFishId();
                    player.lockFishId = curLockFishId;
                    CacheFire(curLockFishId, GameView.inst.GetFishPosUI(curLockFishId));
                    break;
                case 2:
                    // Same as type 1, but the lock message carries the fury skill id.
                    curLockFishId = FindLockFishId(true);
                    player.lockFishId = curLockFishId;
                    CacheFire(curLockFishId, GameView.inst.GetFishPosUI(curLockFishId), true);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Sends one fire request when this seat has fewer than 10 bullets ready plus fired; at 10
        /// or more it sends nothing and resets the seat's bullets. With 6 ready and 3 fired the
        /// total is 9, so a shot goes out; with 6 and 4 the total is 10, which triggers the reset.
        /// </summary>
        void CacheFire(int fishId, Vector2 distPos = default(Vector2), bool isFury = false)
        {
            var player = Game.players.Get(robotId);
            var readyCount = Game.bulletManager.GetReadyLength(player.seatId);
            var firedCount = Game.bulletManager.GetFireLength(player.seatId);
            // For a locked fish the target is its current UI position, read again here; with
            // fishId 0 the point passed in is used.
            if (fishId > 0) distPos = GameView.inst.GetFishPosUI(fishId);
            if (readyCount + firedCount < 10)
            {
                // lastCacheTime only moves when a request is sent, so after a reset the next
                // Update pass can try again without waiting.
                lastCacheTime = Utils.Tick;
                Vector2 posPercent = Position.Value2PercentUI(distPos);
                var fireId = idAllocator.Alloc();
                NetCenter.FireVerify(Me.userId, Game.tableId, player.seatId, player.curWeapon.weaponId, posPercent.x, posPercent.y, fireId);
            }

            if(readyCount + firedCount >= 10)
            {
                Game.bulletManager.Reset(seatId);
            }
        }

        /// <summary>
        /// Keeps the current lock while that fish is on screen and sends no message in that case.
        /// Otherwise it picks the on-screen fish with the highest config score and sends a lock
        /// message for it, and because the compare is strict, ties go to the first fish in screen
        /// order. With no fish on screen it returns 0 and still sends a lock message for 0; any
        /// exception returns 0.
        /// </summary>
        int FindLockFishId(bool isSkillFury = false)
        {
            try
            {
                if (!Game.playing) return 0;
                var fishNodes = GameView.inst.GetFishesInScreen();
                var allIds = new List<int>();
                var allIds_resId = new List<int>();
                var allIds_score = new List<int>();
                foreach (var node in fishNodes)
                {
                    allIds.Add(node.fishId);
                    allIds_resId.Add(node.fishResId);

                    var fishCfg = Config.GetFish(node.fishResId);
                    allIds_score.Add(fishCfg.score);
                }

                // 当前已锁的鱼还在屏幕
                if (allIds.Contains(curLockFishId))
                {
                    return curLockFishId;
                }

                // 按分数倍率锁定
                var fish_id = 0;
                var fish_score = -1;
                for (int i = 0, isz = allIds_resId.Count; i < isz; i++)
                {
                    int score = allIds_score[i];
                    if (score > fish_score)
                    {
                        fish_score = score;
                        fish_id = allIds[i];
                    }
                }
                SendLockFishMsg(fish_id, isSkillFury);
                return fish_id;
            }
            catch (System.Exception e)
            {
                return 0;
            }
        }

        /// <summary>
        /// Sends a fish sub-action skill message for this seat, with skill id 5104 when called for
        /// fury and 5101 otherwise.
        /// </summary>
        void SendLockFishMsg(int fishId, bool isSkillFury = false)
        {
            var w = new NetSender.JObjectWrapper("table_call", "skill");
            w.SetParam("userId", Me.userId);
            w.SetParam("gameId", Global.fishGameId);
            w.SetParam("clientId", Global.clientId);
            w.SetParam("roomId", Game.roomId);
            w.SetParam("tableId", Game.tableId);
            w.SetParam("seatId", seatId);
            w.SetParam("subAction", "fish");
            w.SetParam("skillId", isSkillFury ? 5104 : 5101);
            w.SetParam("fId", fishId);
            NetCenter.Send(w.jobj);
        }
    }
}
