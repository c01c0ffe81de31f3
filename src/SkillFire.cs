/*
 * Drives firing for the local player. A touch begin starts a hold and queues one shot, a touch
 * move updates the aim and rotates the battery, and a touch end releases the hold. While held, or
 * while the auto, lock or fury skills run, Update keeps queuing shots at the weapon interval.
 * Shots go into Game.bulletManager through CacheFire, which adds nothing while a ready shot for
 * the seat is still pending. Own bullet hits are reported to the server, and a fire_allow event
 * for this seat toggles both the touch listener and the static allowFire flag, which SkillLock
 * also reads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// 负责发射控制
    /// </summary>
    public class SkillFire : MonoBehaviour
    {
        /// <summary>
        /// Shared across instances; OnDisable resets it to true so that a block does not outlive
        /// this component.
        /// </summary>
        public static bool allowFire = true;

        bool isHold;
        /// <summary>
        /// Compared with the weapon interval times 1000, so an interval of 0.2 spaces queued shots
        /// by 200 ticks.
        /// </summary>
        long lastCacheTime; // 最后缓存时间

        TouchListener listener;
        private void OnEnable()
        {
            listener = new TouchListener();
            listener.onTouchBegin += OnTouchBegin;
            listener.onTouchMove += OnTouchMove;
            listener.onTouchEnd += OnTouchEnd;
            TouchEngine.Add(listener);

            EventCenter.Listen("inner_bullet_hit_fish", OnEventBulletHitFish);
            EventCenter.Listen("fire_allow", OnEventFireAllow);
        }

        private void OnDisable()
        {
            TouchEngine.Remove(listener);

            EventCenter.Ignore("inner_bullet_hit_fish", OnEventBulletHitFish);
            EventCenter.Ignore("fire_allow", OnEventFireAllow);

            allowFire = true;
        }

        public bool OnTouchBegin(Vector2 ptUI)
        {
            if (Game.play == null)
                return false;
            if (Game.play.isSkillFury || Game.play.isSkillLock)
                return false;
            if (!Logic.CanFire())
                return false;

            Game.play.lastFirePtUI = ptUI;

            isHold = true;
            CacheFire(0);

            return true;
        }

        public void OnTouchMove(Vector2 ptUI)
        {
            Game.play.lastFirePtUI = ptUI;

            // While lock or fury is active, only the aim point is recorded here and the battery is
            // not rotated.
            if (Game.play.isSkillLock || Game.play.isSkillFury)
                return;
            EventCenter.Trigger("rotate_battery", Me.userId, ptUI);
        }

        public void OnTouchEnd(Vector2 ptUI)
        {
            isHold = false;
        }

        void OnEventBulletHitFish(params object[] arr)
        {
            // The event carries the seat, bullet id, fish id and hit position, in that order.
            int seatId = (int)arr[0];
            int bulletId = (int)arr[1];
            int fishId = (int)arr[2];
            var pos = (Vector2)arr[3];

            if (seatId == Game.seatId)
            {
                // Only hits from this client's seat are removed and sent for catch verification;
                // other seats' hits are ignored here.
                Game.bulletManager.RemoveFired(seatId, bulletId);
                NetSender.CatchVerify(bulletId, Game.players.me.curWeapon.weaponId, fishId, pos.x, pos.y);
            }
        }

        void OnEventFireAllow(params object[] arr)
        {
            if ((int)arr[0] == Game.seatId)
            {
                bool allow = (bool)arr[1];
                listener.enable = allow;
                allowFire = allow;
            }
        }

        private void Update()
        {
            if (!Game.playing) return;
            if (!allowFire) return;

            if (Arena.inArena && Arena.leftBullet == 0)
            {
                return;
            }

            var me = Game.players.me;

            // Without a held touch or a running auto, lock or fury skill, nothing is fired.
            if (!isHold && !Game.play.isSkillAuto && !Game.play.isSkillLock && !Game.play.isSkillFury)
                return;

            // Drill and laser cancel the hold, so the player must touch again once they end.
            if (Game.play.isSkillDrill || Game.play.isSkillLaser)
            {
                isHold = false;
                return;
            }

            var gold = HandlerPlayerProperty.inst.gold;
            if (gold < Game.players.me.curWeapon.costGold)  // 金币不足
                return;

            if (Game.players.me.curWeapon.weaponId > Game.players.me.maxWeapon.weaponId)// 不能发射
                return;

            // The wing speed-up replaces the weapon interval with 0.1667, so a weapon interval of
            // 0.3 drops from 300 to 166 ticks.
            double interval = Wing.inst.speedUp ? 0.1667 : me.curWeapon.interval;
            if (lastCacheTime + (long)(interval * 1000) > Utils.Tick)    // 间隔不够
                return;

            int fishId = Game.players.me.lockFishId;

            // Under lock, a shot goes to the locked fish, or is untargeted if auto is also on.
            // Under fury, a shot goes only to a locked fish. Otherwise (hold or auto alone) the
            // shot is untargeted.
            if (Game.play.isSkillLock)
            {
                if (fishId > 0)
                {
                    CacheFire(fishId);
                }
                else if (Game.play.isSkillAuto)
                {
                    CacheFire(0);
                }
            }
            else if (Game.play.isSkillFury)
            {
                if (fishId > 0)
                {
                    CacheFire(fishId);
                }
            }
            else
            {
                CacheFire(0);
            }
        }

        // 缓存一个发射包
        void CacheFire(int fishId)
        {
            // At most one ready shot per seat is kept. lastCacheTime is left unchanged when this
            // returns early, so the next frame tries again.
            if (Game.bulletManager.GetReadyLength(Game.seatId) > 0)
                return;

            var point = new Vector2(0, 0);
            lastCacheTime = Utils.Tick;

            Game.bulletManager.Cache(Game.seatId, 0, Game.play.isSkillFury, Game.players.me.curWeapon, fishId, point);
        }
    }
}
