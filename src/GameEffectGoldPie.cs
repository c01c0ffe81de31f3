using UnityEngine;

namespace Fish
{
    /// <summary>
    /// A pile of coins: after goldDelayTime it pops up where the fish was, stays runDelayTime
    /// (the prefab's 1 s unless the caller sets it), then flies to ptTo, the seat's cannon,
    /// shrinking on the way. When it lands, the property event evtId fires (when one was given),
    /// so the balance changes then, and the pile removes itself.
    /// </summary>
    public class GameEffectGoldPie : MonoBehaviour
    {
        public Vector2 ptFrom;
        public Vector2 ptTo;
        public float runDelayTime = 1f;
        public float goldDelayTime;
        public int evtId;

        private void Start()
        {
            transform.localPosition = ptFrom;
            transform.localScale = Vector3.zero;
            float flyTime = Mathf.Log10(Vector2.Distance(ptFrom, ptTo) + 1) / 3.5f;
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(goldDelayTime),
                GAction.ScaleTo(0.15f, 1.2f, 1.2f),
                GAction.ScaleTo(0.1f, 1f, 1f),
                GAction.DelayTime(runDelayTime),
                GAction.Spawn(
                    GAction.MoveTo(flyTime, ptTo).Ease(EaseType.QuadIn),
                    GAction.ScaleTo(flyTime, 0.4f, 0.4f)
                ),
                GAction.CallFunc(() =>
                {
                    if (evtId != 0)
                    {
                        EventCenter.Trigger(PropertyEvents.event_add_property, evtId);
                    }
                }),
                GAction.RemoveSelf()
            ));
        }
    }
}
