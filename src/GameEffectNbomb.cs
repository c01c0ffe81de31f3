using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// One seat's bomb skill (5110 the bomb, 5111 the super bomb). The bomb waits at the seat's
    /// cannon; on the local seat the next touch throws it, as a skill shot at that point in
    /// percent of the UI, which the server answers with nbomb_shot to the table. It flies to that
    /// point, bursts there on nbomb_explode showing the seat's win (the local seat's balance gets
    /// it as the catches' gold lands), then removes itself.
    /// </summary>
    public class GameEffectNbomb : MonoBehaviour
    {
        private const float FlyTime = 0.6f;
        private const float ShowTime = 3f;

        private int seatId;
        private int skillId;
        private GameObject bombGo;
        private Vector2 target;
        private bool isFired;
        private bool isExploded;
        private readonly SkillAim aiming = new SkillAim();

        private void OnEnable()
        {
            EventCenter.Listen("nbomb_fire", OnEventNbombFire);
            EventCenter.Listen("nbomb_explode", OnEventNbombExplode);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("nbomb_fire", OnEventNbombFire);
            EventCenter.Ignore("nbomb_explode", OnEventNbombExplode);
            aiming.End();
        }

        public void Init(int seatId, int skillId)
        {
            this.seatId = seatId;
            this.skillId = skillId;
            target = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            bombGo = Asset.LoadPrefab(transform, "effect", "nbomb_" + skillId);
            if (bombGo != null)
            {
                bombGo.transform.localPosition = target;
                bombGo.transform.localScale = Vector3.zero;
                bombGo.RunAction(GAction.ScaleTo(0.2f, 1f, 1f, 1f).Ease(EaseType.QuadOut));
            }
            if (seatId == Game.seatId)
            {
                aiming.Begin(OnAim);
            }
        }

        /// <summary>The local player's throw: one shot per bomb; the touch fires no bullet under it.</summary>
        private void OnAim(Vector2 ptUI)
        {
            Vector2 percent = Position.Value2PercentUI(ptUI);
            NetSender.SendTableMsg("table_call", "skill", "subAction", "shot", "skillId", skillId,
                "loc", new List<float> { percent.x, percent.y });
        }

        /// <summary>arr: seat id, the point thrown at in percent of the UI.</summary>
        private void OnEventNbombFire(params object[] arr)
        {
            if ((int)arr[0] != seatId || isFired || isExploded)
            {
                return;
            }
            isFired = true;
            aiming.End();
            Vector2 percent = (Vector2)arr[1];
            target = Position.Percent2ValueUI(percent.x, percent.y);
            if (bombGo != null)
            {
                bombGo.RunAction(GAction.MoveTo(FlyTime, target).Ease(EaseType.QuadIn));
            }
        }

        /// <summary>arr: seat id, the chips won by the burst.</summary>
        private void OnEventNbombExplode(params object[] arr)
        {
            if ((int)arr[0] != seatId || isExploded)
            {
                return;
            }
            isExploded = true;
            aiming.End();
            int win = (int)arr[1];
            if (seatId == Game.seatId && win > 0)
            {
                HandlerPlayerProperty.inst.RegisterPropertyEvent(2.5f, win, 101);
            }
            if (bombGo != null)
            {
                Destroy(bombGo);
            }
            SkillWinNumber.ShowExplosion(transform, "nbomb_explode", target, win);
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(ShowTime),
                GAction.RemoveSelf()
            ));
        }
    }
}
