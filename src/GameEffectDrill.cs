using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The drill a seat won from the drill fish: it comes out where the fish was caught and goes
    /// to the seat's cannon. On the local seat the next touch launches it towards that point and
    /// sends drill fire (x, y in percent of the UI, the drill fish's id), which the server passes
    /// on to the other seats as drill_fire. Launched, it runs on at Speed, bouncing off the screen
    /// edges, until drill_over stops it; drill_explode blows it up at the server's point and shows
    /// the chips it won, which go to the local seat's balance, then the effect removes itself.
    /// </summary>
    public class GameEffectDrill : MonoBehaviour
    {
        private const float Speed = 600f;
        private const float ShowTime = 3f;

        private int seatId;
        private int drillFishId;
        private GameObject drillGo;
        private Vector2 pos;
        private Vector2 direction;
        private bool isLaunched;
        private bool isMoving;
        private bool isExploded;
        private readonly SkillAim aiming = new SkillAim();

        private void OnEnable()
        {
            EventCenter.Listen("drill_fire", OnEventDrillFire);
            EventCenter.Listen("drill_over", OnEventDrillOver);
            EventCenter.Listen("drill_explode", OnEventDrillExplode);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("drill_fire", OnEventDrillFire);
            EventCenter.Ignore("drill_over", OnEventDrillOver);
            EventCenter.Ignore("drill_explode", OnEventDrillExplode);
            aiming.End();
        }

        public void Init(int seatId, Vector2 pos, int fishId, int fishResId)
        {
            this.seatId = seatId;
            this.pos = pos;
            drillFishId = fishId;
            drillGo = Asset.LoadPrefab(transform, "effect", "drill");
            if (drillGo != null)
            {
                drillGo.transform.localPosition = pos;
                Vector2 cannonPos = Position.GetCannonPositionUI(Position.GetRelativeSeat(seatId));
                drillGo.RunAction(GAction.MoveTo(1f, cannonPos).Ease(EaseType.CubicOut));
            }
            if (seatId == Game.seatId)
            {
                aiming.Begin(OnAim);
            }
        }

        /// <summary>The local player's aim: the drill goes at once, the server tells the others.</summary>
        private void OnAim(Vector2 ptUI)
        {
            Vector2 percent = Position.Value2PercentUI(ptUI);
            NetSender.SendTableMsg("drill", "fire", "x", percent.x, "y", percent.y, "drillFishId", drillFishId);
            Launch(ptUI);
        }

        /// <summary>Sets off from where the drill is now towards aim.</summary>
        private void Launch(Vector2 aim)
        {
            if (isLaunched || isExploded)
            {
                return;
            }
            isLaunched = true;
            if (drillGo != null)
            {
                drillGo.StopAllActions();
                pos = drillGo.transform.localPosition;
            }
            Vector2 d = aim - pos;
            float length = d.magnitude;
            direction = length > 0.001f ? d / length : new Vector2(0, pos.y > 0 ? -1 : 1);
            isMoving = true;
            Turn();
        }

        private void Update()
        {
            if (!isMoving)
            {
                return;
            }
            pos += direction * (Speed * Time.deltaTime);
            if (Mathf.Abs(pos.x) > Position.halfUIWidth)
            {
                direction.x = -direction.x;
                pos.x = Mathf.Clamp(pos.x, -Position.halfUIWidth, Position.halfUIWidth);
                Turn();
            }
            if (Mathf.Abs(pos.y) > Position.halfUIHeight)
            {
                direction.y = -direction.y;
                pos.y = Mathf.Clamp(pos.y, -Position.halfUIHeight, Position.halfUIHeight);
                Turn();
            }
            if (drillGo != null)
            {
                drillGo.transform.localPosition = pos;
            }
        }

        /// <summary>Points the drill's tip (its up) along its way.</summary>
        private void Turn()
        {
            if (drillGo == null)
            {
                return;
            }
            float angle = (float)(System.Math.Atan2(direction.y, direction.x) * 180 / System.Math.PI) - 90f;
            drillGo.transform.localEulerAngles = new Vector3(0, 0, angle);
        }

        private bool IsMine(object seat, object fishId)
        {
            return (int)seat == seatId && (int)fishId == drillFishId;
        }

        /// <summary>arr: seat id, the UI point aimed at, the drill fish's id.</summary>
        private void OnEventDrillFire(params object[] arr)
        {
            if (!IsMine(arr[0], arr[2]))
            {
                return;
            }
            aiming.End();
            Launch((Vector2)arr[1]);
        }

        /// <summary>arr: seat id, the drill fish's id.</summary>
        private void OnEventDrillOver(params object[] arr)
        {
            if (!IsMine(arr[0], arr[1]))
            {
                return;
            }
            isMoving = false;
        }

        /// <summary>arr: seat id, the UI point, fish id to chips, the chips won, the drill fish's id.</summary>
        private void OnEventDrillExplode(params object[] arr)
        {
            if (!IsMine(arr[0], arr[4]) || isExploded)
            {
                return;
            }
            isExploded = true;
            isMoving = false;
            aiming.End();
            Vector2 explodePos = (Vector2)arr[1];
            int gain = (int)arr[3];
            if (seatId == Game.seatId && gain > 0)
            {
                HandlerPlayerProperty.inst.RegisterPropertyEvent(2.5f, gain, 101);
            }
            if (drillGo != null)
            {
                drillGo.StopAllActions();
                drillGo.RunAction(GAction.Sequence(
                    GAction.MoveTo(0.2f, explodePos),
                    GAction.RemoveSelf()
                ));
            }
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(0.2f),
                GAction.CallFunc(() => SkillWinNumber.ShowExplosion(transform, "drill_explode", explodePos, gain)),
                GAction.DelayTime(ShowTime),
                GAction.RemoveSelf()
            ));
        }
    }
}
