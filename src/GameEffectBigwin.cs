using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The big-win banner over the screen: the won gain counts up from 0 over 2.5 s; when the
    /// count is done the property event evtId fires (when one was given), so the balance takes
    /// the gain then, and after showing the total a while the banner fades and removes itself,
    /// about 5 s in all.
    /// </summary>
    public class GameEffectBigwin : MonoBehaviour
    {
        private const float ROLL_TIME = 2.5f;

        public Text gain_text;

        public int gain;
        public int evtId;

        private float rolled;

        private void Start()
        {
            transform.localPosition = Vector3.zero;
            gain_text.text = "0";
            transform.localScale = Vector3.zero;
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.2f, 1.2f, 1.2f),
                GAction.ScaleTo(0.1f, 1f, 1f)
            ));
        }

        private void Update()
        {
            if (rolled >= ROLL_TIME)
            {
                return;
            }
            rolled += Time.deltaTime;
            gain_text.text = Utils.GetGainNumberString((long)(gain * (double)Mathf.Clamp01(rolled / ROLL_TIME)));
            if (rolled < ROLL_TIME)
            {
                return;
            }
            if (evtId != 0)
            {
                EventCenter.Trigger(PropertyEvents.event_add_property, evtId);
            }
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.1f, 1.2f, 1.2f),
                GAction.ScaleTo(0.1f, 1f, 1f),
                GAction.DelayTime(1.8f),
                GAction.FadeTo(0.5f, 0),
                GAction.RemoveSelf()
            ));
        }
    }
}
