using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The slot that a caught golden pig leaves for the seat that caught it (SetSeatId). The
    /// game view moves it and calls ShowLight with the stage (1 rising, 2 risen) and
    /// SetAnimationType with what the skeleton plays (1 spinning before the local player, 6
    /// arrived at another player's battery). Once risen before the local player it spins for two
    /// seconds, then stops on the kill reward's chips, lands them (the reward's property event,
    /// so the balance updates then) and tells the view (game_pig_slot_end); a slot at another
    /// battery shows the chips there. Either goes two seconds after showing its number.
    /// </summary>
    public class GoldenPigSlot : MonoBehaviour
    {
        public SkeletonGraphic skeleton;
        public GameObject light1;
        public GameObject light2;
        public Text rewardNum;

        private int seatId;

        public void SetSeatId(int seat)
        {
            seatId = seat;
            rewardNum.text = "";
            light1.SetActive(false);
            light2.SetActive(false);
        }

        public void ShowLight(int stage)
        {
            light1.SetActive(stage == 1);
            light2.SetActive(stage == 2);
            if (stage == 2 && seatId == Game.seatId)
            {
                gameObject.RunAction(GAction.Sequence(
                    GAction.DelayTime(2f),
                    GAction.CallFunc(() =>
                    {
                        ShowReward();
                        EventCenter.Trigger(PropertyEvents.event_add_property, GoldenPig.inst.goldPigEvtId);
                        EventCenter.Trigger("game_pig_slot_end");
                    }),
                    GAction.DelayTime(2f),
                    GAction.RemoveSelf()));
            }
        }

        public void SetAnimationType(int type)
        {
            // Type 1 spins until the slot stops; the others play once.
            skeleton.AnimationState.SetAnimation(0, "animation" + type, type == 1);
            if (type == 6)
            {
                ShowReward();
                gameObject.RunAction(GAction.Sequence(GAction.DelayTime(2f), GAction.RemoveSelf()));
            }
        }

        private void ShowReward()
        {
            MsgPigBossKillReward reward = GoldenPig.inst.killReward;
            if (reward != null && reward.seatId == seatId)
            {
                rewardNum.text = Utils.GetGainNumberString(reward.rewardChip);
            }
        }
    }
}
