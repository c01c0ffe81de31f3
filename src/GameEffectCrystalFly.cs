using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// A forging crystal won from a fish: its item icon with "x count" (colour font for the local seat, grey for the others) pops out of the fish,
    /// bounces up to a random spot beside it (kept inside the screen), waits, then flies to ptTo
    /// (the seat's cannon, or the boss score panel) shrinking, and removes itself. The crystals
    /// themselves are registered by the caller.
    /// </summary>
    public class GameEffectCrystalFly : MonoBehaviour
    {
        public Image icon;
        public Text count_text;

        public Vector2 ptFrom;
        public Vector2 ptTo;
        public int seatId;
        public int itemCount;
        public int itemId;

        private void Start()
        {
            icon.sprite = Asset.LoadSprite("atlas_icon", Config.GetItemIcon(itemId));
            count_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            count_text.text = "x" + itemCount;
            Vector2 spot = ptFrom + new Vector2(UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(40f, 100f));
            Utils.Clamp(ref spot, new Vector2(100 - Position.halfUIWidth, 100 - Position.halfUIHeight),
                new Vector2(Position.halfUIWidth - 100, Position.halfUIHeight - 100));
            float flyTime = Mathf.Log10(Vector2.Distance(spot, ptTo) + 1) / 3.5f;
            transform.localPosition = ptFrom;
            transform.localScale = new Vector3(0.6f, 0.6f, 1);
            gameObject.RunAction(GAction.Sequence(
                GAction.Spawn(
                    GAction.MoveTo(0.3f, spot).Ease(EaseType.QuadOut),
                    GAction.Sequence(
                        GAction.ScaleTo(0.15f, 1.2f, 1.2f),
                        GAction.ScaleTo(0.15f, 1f, 1f)
                    )
                ),
                GAction.DelayTime(1.2f),
                GAction.Spawn(
                    GAction.MoveTo(flyTime, ptTo).Ease(EaseType.QuadIn),
                    GAction.ScaleTo(flyTime, 0.5f, 0.5f)
                ),
                GAction.RemoveSelf()
            ));
        }
    }
}
