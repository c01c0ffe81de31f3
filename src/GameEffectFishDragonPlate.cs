using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The dragon plate a seat won from the dragon plate fish: the plate (a GameEffectDragonPlate
    /// prefab) comes out where the fish was caught with the scores on its slots, goes in front of
    /// the seat, and its needle spins round to the slot the server chose (index); there the gain
    /// shows, and goes to the local seat's balance, and after a while the plate fades and the
    /// effect removes itself.
    /// </summary>
    public class GameEffectFishDragonPlate : MonoBehaviour
    {
        private const float MoveTime = 0.8f;
        private const float SpinTime = 3f;
        private const int SpinTurns = 5;
        private const float ShowTime = 2.5f;

        public void Init(int seatId, Vector2 pos, int fishId, List<int> scores, int index, int gain)
        {
            var plate = Asset.LoadPrefab<GameEffectDragonPlate>(transform, "effect", "dragonplate");
            if (plate == null)
            {
                Destroy(gameObject);
                return;
            }
            int count = scores != null ? scores.Count : 0;
            for (int i = 0; i < plate.texts.Length && i < count; i++)
            {
                plate.texts[i].text = scores[i].ToString();
            }
            plate.gainText.text = "";
            int evtId = seatId == Game.seatId ? HandlerPlayerProperty.inst.RegisterPropertyEvent(MoveTime + SpinTime + ShowTime, gain, 101) : -1;
            plate.stopEffect.SetActive(false);

            int relativeSeat = Position.GetRelativeSeat(seatId);
            Vector2 seatPos = Position.GetFirePositionUI(relativeSeat);
            seatPos.y += relativeSeat > 2 ? -220 : 220;
            // The slots go round clockwise from the top, so slot index sits index / count of a turn on.
            float stopAngle = count > 0 ? 360f * index / count : 0f;

            plate.transform.localPosition = pos;
            plate.transform.localScale = Vector3.zero;
            plate.gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.3f, 1f, 1f, 1f).Ease(EaseType.QuadOut),
                GAction.MoveTo(MoveTime, seatPos).Ease(EaseType.CubicOut),
                GAction.CallFunc(() =>
                {
                    float turn = -(360f * SpinTurns + stopAngle);
                    plate.needle.RunAction(GAction.RotateBy(SpinTime, turn).Ease(EaseType.CubicOut));
                }),
                GAction.DelayTime(SpinTime),
                GAction.CallFunc(() =>
                {
                    plate.stopEffect.SetActive(true);
                    plate.gainText.text = Utils.GetGainNumberString(gain);
                    EventCenter.Trigger(PropertyEvents.event_add_property, evtId);
                }),
                GAction.DelayTime(ShowTime),
                GAction.FadeTo(0.5f, 0f),
                GAction.CallFunc(() => Destroy(gameObject))
            ));
        }
    }
}
