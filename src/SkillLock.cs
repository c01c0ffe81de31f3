/*
 * Handles fish targeting for the lock and fury skills. A click listener stays disabled until
 * either skill turns on for this seat; it then picks the fish under the tap, moves the lock mark
 * to it and sends NetSender.LockFish. touchFishId keeps the target across skill toggles, so
 * turning a skill back on restores the mark and sends the lock again. The target is cleared when
 * that fish dies or leaves the screen, which also drops cached shots aimed at it and resets the
 * player's lockFishId. Auto-lock events replace the target directly, and turning one skill off
 * keeps the listener and marks while the other is still active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Fish
{
    /// <summary>
    /// 负责锁定控制
    /// </summary>
    public class SkillLock : MonoBehaviour
    {
        /// <summary>
        /// The current target fish id; 0 means no target.
        /// </summary>
        int touchFishId;

        TouchListener listener;
        private void OnEnable()
        {
            listener = new TouchListener();
            listener.enable = false;    // 初始不监听
            listener.swallow = true;
            listener.onClick += OnClick;
            TouchEngine.Add(listener);

            EventCenter.Listen("set_lock_stat", OnEventSetLock);
            EventCenter.Listen("set_fury_stat", OnEventSetFury);
            EventCenter.Listen("inner_fish_out_screen", OnEventFishDie);
            EventCenter.Listen("fish_die", OnEventFishDie);
            EventCenter.Listen("auto_lock_fish", OnEventAutoLockFish);
        }

        private void OnDisable()
        {
            // Clearing the target on disable means that re-enabling starts without a stale lock.
            touchFishId = 0;

            TouchEngine.Remove(listener);

            EventCenter.Ignore("set_lock_stat", OnEventSetLock);
            EventCenter.Ignore("set_fury_stat", OnEventSetFury);
            EventCenter.Ignore("inner_fish_out_screen", OnEventFishDie);
            EventCenter.Ignore("fish_die", OnEventFishDie);
            EventCenter.Ignore("auto_lock_fish", OnEventAutoLockFish);
        }

        void OnClick(Vector2 ptUI)
        {
            // These checks skip taps when firing is blocked or a laser or drill is running.
            if (!Logic.CanFire())
            {
                return;
            }
            if (Game.play.isSkillLaser || Game.play.isSkillDrill)
            {
                return;
            }
            if (!SkillFire.allowFire)
            {
                return;
            }   
            var ptView = Position.UI2View(ptUI);

            int fishId = GameView.inst.GetFishAtPosition(ptView);
            // An id of 0 means the tap hit no fish.
            if (fishId == 0)
            {
                return;
            }

            // Tapping the current target again does nothing and sends no repeated lock request.
            if (touchFishId != fishId)
            {
                GameView.inst.ClearFishLockMark();
                // The second argument is true only when no earlier target existed, because
                // touchFishId is still 0 at this point.
                GameView.inst.SetFishLockMark(fishId, touchFishId == 0, 0);
                touchFishId = fishId;

                NetSender.LockFish(fishId);

            }
        }

        void OnEventSetLock(params object[] arr)
        {
            int seatId = (int)arr[0];
            if (seatId != Game.seatId)
            {
                return;
            }

            var enabled = (bool)arr[1];
            if (enabled)
            {
                listener.enable = true;
                if (touchFishId == 0)
                {
                    // With no stored target, the mark is set up with fish id 0.
                    GameView.inst.SetFishLockMark(0, false, 0);
                }
                else                 // 原来有锁定目标
                {
                    GameView.inst.SetFishLockMark(touchFishId, true, 0);
                    NetSender.LockFish(touchFishId);
                }

                // The auto-lock tip appears only when the lock skill is enabled while the wing
                // auto-lock is active.
                if (seatId == Game.seatId && Wing.inst.autoLock)
                {
                    WingTip.Inst.Show(WingTip.Types.autoLock);
                }
            }
            else
            {
                // Turning lock off leaves the listener and marks running while fury still needs
                // them.
                if (!Game.play.isSkillFury)
                {
                    listener.enable = false;
                    GameView.inst.ClearFishLockMark();
                }
            }
        }

        void OnEventSetFury(params object[] arr)
        {
            int seatId = (int)arr[0];
            if (seatId != Game.seatId)
            {
                return;
            }

            var enabled = (bool)arr[1];
            if (enabled)
            {
                listener.enable = true;
                if (touchFishId == 0)
                {
                    GameView.inst.SetFishLockMark(0, false, 0);
                }
                else                 // 原来有锁定目标
                {
                    GameView.inst.SetFishLockMark(touchFishId, true, 0);
                    NetSender.LockFish(touchFishId);
                }
            }
            else
            {
                // Lock also uses the listener and marks, so ending fury leaves them running while
                // lock is active.
                if (!Game.play.isSkillLock)
                {
                    listener.enable = false;
                    GameView.inst.ClearFishLockMark();
                }
            }
        }

        void OnEventFishDie(params object[] arr)
        {
            // Both the off-screen and the death events carry the fish id first, so one handler
            // serves both.
            int fishId = (int)arr[0];

            if (fishId == touchFishId)
            {
                // Cached shots aimed at the departed fish are dropped so that none fire at a
                // target that is gone.
                Game.bulletManager.RemoveCache(Game.seatId, fishId);

                touchFishId = 0;
                Game.players.me.lockFishId = 0;

                if (Game.play.isSkillLock || Game.play.isSkillFury)
                {
                    // The mark is reset to no target, and the departed fish id is passed as the
                    // third argument.
                    GameView.inst.SetFishLockMark(0, false, fishId);
                }
            }
        }

        void OnEventAutoLockFish(params object[] arr)
        {
            int fishId = (int)arr[0];
            int seatId = (int)arr[1];

            // The old mark is cleared first; a fishId of 0 or below leaves no target, no mark and
            // no lock request.
            GameView.inst.ClearFishLockMark();
            touchFishId = fishId;

            if (fishId > 0)
            {
                GameView.inst.SetFishLockMark(fishId, false, 0);

                NetSender.LockFish(fishId);
            }
        }
    }
}
