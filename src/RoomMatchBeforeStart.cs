/*
 * Shows the countdown panel before a room match starts, along with the first-place reward for the
 * current tournament level. SetPanelData fixes an end tick from the remaining time and starts
 * AutoCountDown on a repeat. That method recomputes the remaining seconds from the end tick, fires
 * the banner and countdown events at 4 seconds, and hides the panel once 0 is reached.
 */
using TMPro;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;


namespace Fish
{
    public class RoomMatchBeforeStart : MonoBehaviour
    {
        public TextMeshProUGUI textTime;
        public TextMeshProUGUI textReward;
        public int leftTime;
        public Animator ani;
        public long endTick;
        private bool needUpdate = false;
        private float dTime = 0;

        public void OnBtnShowEvents()
        {
        }

        public void SetPanelData()
        {
            leftTime = RoomMatch.inst.timerLeft;
            // leftTime is in seconds and is scaled by 1000 to tick units; because AutoCountDown
            // recomputes from endTick, the display does not drift with the repeat timer.
            endTick = Utils.Tick + leftTime * 1000;
            textTime.text = "开始倒计时:  " + RoomMatch.Inst.FormatTime(leftTime);
            // First call after 1 s, then every 0.99 s until it is cancelled at 0.
            InvokeRepeating("AutoCountDown", 1f, 0.99f);

            // Level 1 reads the _30beiReadyReward table and any other level the _300beiReadyReward
            // table, both indexed by roomMatchIdx.
            if (RoomMatch.inst.roomTournamentLevel == 1)
            {
                textReward.text = "<color=#FEF009>第一名 </color><color=white>" + RoomMatchData._30beiReadyReward[RoomMatchData.roomMatchIdx] + "</color>";
            }
            else
            {
                textReward.text = "<color=#FEF009>第一名 </color><color=white>" + RoomMatchData._300beiReadyReward[RoomMatchData.roomMatchIdx] + "</color>";
            }
        }

        private void AutoCountDown()
        {
            // The cast applies before the division, so whole seconds are truncated: 4999 ticks
            // left gives 4.
            leftTime = ((int)(endTick - Utils.Tick) / 1000);
            textTime.text = "开始倒计时:" + RoomMatch.Inst.FormatTime(leftTime);
            if (leftTime <= 30)
            {
                // Both events fire only on a pass that reads exactly 4; a pass that skips that
                // value sends neither. The return leaves the panel showing.
                if (leftTime == 4)
                {
                    EventCenter.Trigger("rmatch_banner", 1);
                    EventCenter.Trigger("rmatch_count_down", 3);
                    return;
                }
                if (leftTime <= 0)
                {
                    // Stops the repeat, plays the hide animation and deactivates the object 6
                    // seconds later.
                    CancelInvoke("AutoCountDown");
                    ani.SetBool("isShow", false);
                    gameObject.RunAction(GAction.Sequence(GAction.DelayTime(6f), GAction.Hide()));
                }
            }
        }
    }
}
