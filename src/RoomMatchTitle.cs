/*
 * Drives the match title bar: three target fish with their point values, and a countdown timer.
 * SetRoomMatchTitleData loads the config, marks the targets in the game view and starts a
 * repeating check against a fixed end tick. Each check redraws the time, turns it red at 30
 * seconds, raises the 9-second countdown event at 10, pulses below 30 and hides the bar at zero.
 * OnShowEnd stops the check early and hides the bar after a shorter delay.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class RoomMatchTitle : MonoBehaviour
    {
        public Image fish1;
        public Image fish2;
        public Image fish3;
        public TextMeshProUGUI textTime;
        public Text score1;
        public Text score2;
        public Text score3;
        /// <summary>
        /// End time in the same units as Utils.Tick; AutoCountDown divides the difference by 1000
        /// to get whole seconds.
        /// </summary>
        public long endTick;
        public int leftTime;
        public Animator ani;
        private float dTime;
        private bool needUpdate;

        public void SetRoomMatchTitleData()
        {
            Config.ConfigRoomTournament cfg = Config.GetTournament(RoomMatch.Inst.matchConfigId);
            fish1.sprite = Asset.LoadSprite("atlas_thumbnail", cfg.target1.ToString());
            fish2.sprite = Asset.LoadSprite("atlas_thumbnail", cfg.target2.ToString());
            fish3.sprite = Asset.LoadSprite("atlas_thumbnail", cfg.target3.ToString());
            score1.text = cfg.target1_score + "分";
            score2.text = cfg.target2_score + "分";
            score3.text = cfg.target3_score + "分";

            GameView.inst.SetMatchMark(new List<int>() { cfg.target1, cfg.target2, cfg.target3 });

            // A timeLong of 0 falls back to 100 seconds; for example, 100 gives endTick = Tick +
            // 100000.
            leftTime = RoomMatch.inst.timeLong == 0 ? 100 : RoomMatch.inst.timeLong;
            textTime.text = RoomMatch.Inst.FormatTime(leftTime);
            endTick = Utils.Tick + leftTime * 1000;
            ShowCountDown(1);
        }

        private void ShowCountDown(int mode)
        {
            if (mode == 0)
            {
                needUpdate = true;
            }
            else if (mode == 1)
            {
                // The first check runs after one second, then every 0.97 seconds; since leftTime
                // is recomputed from endTick each time, late calls do not make the timer drift.
                InvokeRepeating("AutoCountDown", 1f, 0.97f);
            }
            else if (mode == 2)
            {
                StartCoroutine(CountDown());
            }
        }

        public void OnShowEnd()
        {
            CancelInvoke("AutoCountDown");
            ani.SetBool("isShow", false);
            GameObjectExtension.RunAction(gameObject, GAction.Sequence(new GAction[] { GAction.DelayTime(4f), GAction.Hide() }));
        }

        /// <summary>
        /// AutoCountDown overwrites leftTime from endTick on its next call, so this value lasts
        /// only until then; the CountDown coroutine would instead continue from it.
        /// </summary>
        public void ResetTime()
        {
            leftTime = 60;
        }

        private IEnumerator CountDown()
        {
            // Steps leftTime down once per second; reaching zero sets it to -1, which ends the
            // loop after the hide is scheduled.
            while (leftTime >= 0)
            {
                yield return new WaitForSeconds(1f);
                leftTime--;
                textTime.text = RoomMatch.Inst.FormatTime(leftTime);
                if (leftTime == 30)
                {
                    textTime.color = new Color(236f, 57f, 57f, 255f) / 255f;
                }
                else if (leftTime == 10)
                {
                    EventCenter.Trigger("rmatch_count_down", 9);
                }
                else if (leftTime <= 0)
                {
                    textTime.text = "00:00";
                    leftTime = -1;
                    StopAllCoroutines();
                    ani.SetBool("isShow", false);
                    GameObjectExtension.RunAction(gameObject, GAction.Sequence(new GAction[] { GAction.DelayTime(6f), GAction.Hide() }));
                }

                if (leftTime >= 0 && leftTime < 30)
                {
                    PulseTime();
                }
            }
        }

        private void AutoCountDown()
        {
            // Whole seconds left, truncated: 30500 units remaining gives 30, which turns the text
            // red.
            leftTime = (int) (endTick - Utils.Tick) / 1000;
            textTime.text = RoomMatch.Inst.FormatTime(leftTime);
            // These checks need leftTime to equal exactly 30 or 10 on some call; with calls 0.97
            // seconds apart, consecutive results differ by at most one under steady timing.
            if (leftTime == 30)
            {
                textTime.color = new Color(236f, 57f, 57f, 255f) / 255f;
            }
            else if (leftTime == 10)
            {
                EventCenter.Trigger("rmatch_count_down", 9);
            }
            else if (leftTime <= 0)
            {
                CancelInvoke("AutoCountDown");
                textTime.text = "00:00";
                ani.SetBool("isShow", false);
                GameObjectExtension.RunAction(gameObject, GAction.Sequence(new GAction[] { GAction.DelayTime(6f), GAction.Hide() }));
            }

            if (leftTime >= 0 && leftTime < 30)
            {
                PulseTime();
            }
        }

        private void PulseTime()
        {
            // Two ScaleTo steps of 0.06 each: toward 0.8 on x and y, then back to 1.
            GameObjectExtension.RunAction(textTime.gameObject,
                GAction.Sequence(new GAction[] { GAction.ScaleTo(0.06f, 0.8f, 0.8f, 1f), GAction.ScaleTo(0.06f, 1f, 1f, 1f) }));
        }
    }
}
