using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The palm a seat won from a fish: it hangs over the middle of the screen and strikes once
    /// per rulaishenzhang_burst of its seat, killing the fish the burst names (each given to the
    /// game as a skill explosion without a property change, as the whole prize was registered up
    /// front) and adding the burst's chips to the number under it. After the last of its rounds
    /// the prize (chip) flies to the seat's gold; when it lands the registered property event
    /// (evtId, -1 for none) fires, so the balance changes then, and the effect removes itself.
    /// </summary>
    public class GameEffectRuLaiShenZhang : MonoBehaviour
    {
        private const float FlyTime = 0.8f;

        private int seatId;
        private int rounds;
        private int chip;
        private int evtId = -1;
        private int roundCounter;
        private long shownGain;
        private bool isOver;
        private GameObject palmGo;
        private GameObject numGo;
        private Text numText;

        private void OnEnable()
        {
            EventCenter.Listen("rulaishenzhang_burst", OnEventBurst);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("rulaishenzhang_burst", OnEventBurst);
        }

        public void Init(int seatId, int fishId, int rounds, int chip, int evtId)
        {
            this.seatId = seatId;
            this.rounds = rounds;
            this.chip = chip;
            this.evtId = evtId;
            palmGo = Asset.LoadPrefab(transform, "effect", "rulaishenzhang");
            if (palmGo != null)
            {
                palmGo.transform.localPosition = new Vector3(0, Position.halfUIHeight * 0.4f, 0);
                palmGo.transform.localScale = Vector3.zero;
                palmGo.RunAction(GAction.ScaleTo(0.4f, 1f, 1f, 1f).Ease(EaseType.QuadOut));
            }
            numGo = Asset.LoadPrefab(transform, "effect", "skill_win_num");
            if (numGo != null)
            {
                numGo.transform.localPosition = new Vector3(0, -Position.halfUIHeight * 0.2f, 0);
                numText = numGo.GetComponent<Text>();
                numText.text = Utils.GetGainNumberString(0);
            }
        }

        /// <summary>arr: fish id to chips, seat id, the chips of this strike, the weapon id.</summary>
        private void OnEventBurst(params object[] arr)
        {
            if ((int)arr[1] != seatId || isOver)
            {
                return;
            }
            var items = (Dictionary<int, int>)arr[0];
            int gain = (int)arr[2];
            int weaponId = (int)arr[3];
            if (palmGo != null)
            {
                palmGo.RunAction(GAction.Sequence(
                    GAction.ScaleTo(0.15f, 1.3f, 1.3f, 1f),
                    GAction.ScaleTo(0.15f, 1f, 1f, 1f)
                ));
            }
            GameObject explodeGo = Asset.LoadPrefab(transform, "effect", "rulaishenzhang_explode");
            if (explodeGo != null)
            {
                explodeGo.RunAction(GAction.Sequence(
                    GAction.DelayTime(1.5f),
                    GAction.RemoveSelf()
                ));
            }
            if (items != null)
            {
                foreach (KeyValuePair<int, int> it in items)
                {
                    EventCenter.Trigger("inner_skill_explode_fish", 3, seatId, 0, it.Key, it.Value, 1f, weaponId,
                        false, 0);
                    if (GameView.inst != null)
                    {
                        GameView.inst.FishDie(it.Key, 3, seatId, null, 0, 0);
                    }
                }
            }
            shownGain += gain;
            if (numText != null)
            {
                numText.text = Utils.GetGainNumberString(shownGain);
            }
            roundCounter++;
            if (roundCounter >= rounds)
            {
                Finish();
            }
        }

        /// <summary>The prize flies to the seat's gold; landing applies the registered gain.</summary>
        private void Finish()
        {
            isOver = true;
            if (palmGo != null)
            {
                palmGo.RunAction(GAction.Sequence(
                    GAction.FadeTo(0.5f, 0f),
                    GAction.RemoveSelf()
                ));
            }
            if (numText != null)
            {
                numText.text = Utils.GetGainNumberString(chip);
            }
            Vector2 goldPos = Position.GetPropertyPositionUI(Position.GetRelativeSeat(seatId));
            if (numGo == null)
            {
                Land();
                return;
            }
            numGo.RunAction(GAction.Sequence(
                GAction.DelayTime(1f),
                GAction.Spawn(
                    GAction.MoveTo(FlyTime, goldPos).Ease(EaseType.QuadIn),
                    GAction.ScaleTo(FlyTime, 0.5f, 0.5f, 1f)
                ),
                GAction.CallFunc(Land)
            ));
        }

        private void Land()
        {
            if (evtId >= 0)
            {
                EventCenter.Trigger(PropertyEvents.event_add_property, evtId);
            }
            Destroy(gameObject);
        }
    }
}
