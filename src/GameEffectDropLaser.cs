using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// A laser item dropped by a fish: its icon with "x count" drops onto the fish with a bounce,
    /// stays a moment, then flies to the seat's cannon shrinking and removes itself.
    /// </summary>
    public class GameEffectDropLaser : MonoBehaviour
    {
        public Image icon;
        public Text count_text;

        public void Play(int seatId, int itemId, int itemCount, Vector2 fishPos)
        {
            icon.sprite = Asset.LoadSprite("atlas_icon", Config.GetItemIcon(itemId));
            count_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            count_text.text = "x" + itemCount;
            Vector2 ptTo = Position.GetFirePositionUI(Position.GetRelativeSeat(seatId));
            float flyTime = Mathf.Log10(Vector2.Distance(fishPos, ptTo) + 1) / 3.5f;
            transform.localPosition = fishPos + new Vector2(0, 120);
            gameObject.RunAction(GAction.Sequence(
                GAction.MoveTo(0.25f, fishPos).Ease(EaseType.QuadIn),
                GAction.MoveTo(0.1f, fishPos + new Vector2(0, 25)).Ease(EaseType.QuadOut),
                GAction.MoveTo(0.1f, fishPos).Ease(EaseType.QuadIn),
                GAction.DelayTime(1f),
                GAction.Spawn(
                    GAction.MoveTo(flyTime, ptTo).Ease(EaseType.QuadIn),
                    GAction.ScaleTo(flyTime, 0.5f, 0.5f)
                ),
                GAction.RemoveSelf()
            ));
        }
    }
}
