using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// Diamonds won from a fish: up to 5 of them (more for more diamonds) pop out of the fish in
    /// a row with "+count" above (in the colour font for the local seat, grey for the others), then fly one after another to ptTo (the seat's cannon, or the
    /// boss score panel). When the last one lands, the property event evtId fires (when one was
    /// given), so the balance changes then.
    /// </summary>
    public class GameEffectDiamondFly : MonoBehaviour
    {
        private const float DIAMOND_SIZE = 40;

        public GameObject diamond;
        public Text count_text;

        public Vector2 ptFrom;
        public Vector2 ptTo;
        public int seatId;
        public int count;
        public int evtId;

        private void Start()
        {
            int shown = count > 10 ? 5 : count > 3 ? 4 : Mathf.Max(count, 1);
            float originX = ptFrom.x - (shown - 1) * 0.5f * DIAMOND_SIZE;
            float flyTime = Mathf.Log10(Vector2.Distance(ptFrom, ptTo) + 1) / 3.5f;
            float landTime = 0;
            for (int i = 0; i < shown; i++)
            {
                GameObject go = i == 0 ? diamond : Instantiate(diamond, transform);
                go.transform.localPosition = ptFrom;
                go.SetActive(false);
                float wait = 0.05f * i;
                go.RunAction(GAction.Sequence(
                    GAction.DelayTime(wait),
                    GAction.Show(),
                    GAction.MoveTo(0.2f, new Vector2(originX + i * DIAMOND_SIZE, ptFrom.y + DIAMOND_SIZE)).Ease(EaseType.QuadOut),
                    GAction.DelayTime(0.4f),
                    GAction.MoveTo(flyTime, ptTo).Ease(EaseType.QuadIn),
                    GAction.RemoveSelf()
                ));
                landTime = Mathf.Max(landTime, wait + 0.6f + flyTime);
            }

            count_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            count_text.text = "+" + count;
            count_text.transform.localPosition = ptFrom + new Vector2(0, DIAMOND_SIZE * 2);
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(landTime),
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
