using UnityEngine;

namespace Fish
{
    /// <summary>
    /// An item won (a skill item, a reward): its icon (_renderer, which callers size) with
    /// "x count" pops up at ptFrom, waits a second, then flies to ptTo shrinking and removes
    /// itself. The item itself is registered by the caller.
    /// </summary>
    public class GameEffectItemFly : MonoBehaviour
    {
        public SpriteRenderer _renderer;
        public TextMesh count_text;

        public Vector2 ptFrom;
        public Vector2 ptTo;
        public int seatId;
        public int itemCount;
        public int itemId;

        private void Start()
        {
            _renderer.sprite = Asset.LoadSprite("atlas_icon", Config.GetItemIcon(itemId));
            count_text.text = itemCount > 1 ? "x" + itemCount : "";
            // Another seat's item is shown dimmer than the local player's; no seat (0) means the local player.
            count_text.color = seatId == 0 || seatId == Game.seatId ? Color.white : new Color(0.7f, 0.7f, 0.7f, 1);
            float flyTime = Mathf.Log10(Vector2.Distance(ptFrom, ptTo) + 1) / 3.5f;
            transform.localPosition = ptFrom;
            transform.localScale = Vector3.zero;
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.15f, 1.2f, 1.2f),
                GAction.ScaleTo(0.1f, 1f, 1f),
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
