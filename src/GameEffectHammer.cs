using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The hammer a seat won from the hammer fish: it rises from the seat's cannon to the middle
    /// of the screen and waits there; hammer_burst of its seat swings it down, bursts it and shows
    /// the chips it won, which go to the local seat's balance, then the effect removes itself.
    /// </summary>
    public class GameEffectHammer : MonoBehaviour
    {
        private const float ShowTime = 3f;

        private int seatId;
        private GameObject hammerGo;
        private bool isBurst;

        private void OnEnable()
        {
            EventCenter.Listen("hammer_burst", OnEventHammerBurst);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("hammer_burst", OnEventHammerBurst);
        }

        public void Init(int seatId, int fishId, int fishResId)
        {
            this.seatId = seatId;
            hammerGo = Asset.LoadPrefab(transform, "effect", "hammer");
            if (hammerGo == null)
            {
                return;
            }
            hammerGo.transform.localPosition = Position.GetCannonPositionUI(Position.GetRelativeSeat(seatId));
            hammerGo.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
            hammerGo.RunAction(GAction.Spawn(
                GAction.MoveTo(0.6f, Vector3.zero).Ease(EaseType.CubicOut),
                GAction.ScaleTo(0.6f, 1f, 1f, 1f)
            ));
        }

        /// <summary>arr: seat id, the chips the hammer won.</summary>
        private void OnEventHammerBurst(params object[] arr)
        {
            if ((int)arr[0] != seatId || isBurst)
            {
                return;
            }
            isBurst = true;
            int gain = (int)arr[1];
            if (seatId == Game.seatId && gain > 0)
            {
                HandlerPlayerProperty.inst.RegisterPropertyEvent(2.5f, gain, 101);
            }
            Vector2 burstPos = hammerGo != null ? (Vector2)hammerGo.transform.localPosition : Vector2.zero;
            if (hammerGo != null)
            {
                hammerGo.StopAllActions();
                hammerGo.RunAction(GAction.Sequence(
                    GAction.RotateBy(0.15f, 30f),
                    GAction.RotateBy(0.1f, -90f),
                    GAction.RemoveSelf()
                ));
            }
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(0.25f),
                GAction.CallFunc(() => SkillWinNumber.ShowExplosion(transform, "hammer_explode", burstPos, gain)),
                GAction.DelayTime(ShowTime),
                GAction.RemoveSelf()
            ));
        }
    }
}
