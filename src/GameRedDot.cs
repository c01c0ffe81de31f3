/*
 * Shows or hides the dot object to match GameNotify.Inst.GetNotify(dotName). The dot is refreshed
 * when enabled, when a "game_notify" event arrives and when SetDotName changes the key.
 * SetDotVisible forces a state that lasts only until the next of these refreshes.
 */
using UnityEngine;

namespace Fish
{
    public class GameRedDot : MonoBehaviour
    {
        public GameObject dot;
        public string dotName;

        void OnEnable()
        {
            // Refresh at once so the dot is correct before any "game_notify" event arrives.
            OnEvtGameNotify(null);
            EventCenter.Listen("game_notify", this.OnEvtGameNotify);
        }

        void OnDisable()
        {
            EventCenter.Ignore("game_notify", this.OnEvtGameNotify);
        }
        public void SetDotName(string str)
        {
            dotName = str;
            OnEvtGameNotify(null);
        }
        public void ListenNotify()
        {
            EventCenter.Listen("game_notify", this.OnEvtGameNotify);
        }
        public void IgnoreNotify()
        {
            EventCenter.Ignore("game_notify", this.OnEvtGameNotify);

        }
        void OnEvtGameNotify(params object[] arr)
        {
            dot.SetActive(GameNotify.Inst.GetNotify(dotName));
        }
        /// <summary>
        /// Overrides the notify state by hand; the next "game_notify" event or SetDotName call
        /// replaces it.
        /// </summary>
        public void SetDotVisible(bool visible)
        {
            dot.SetActive(visible);
        }
        public void SetDotVisibleDefault()
        {
            dot.SetActive(GameNotify.Inst.GetNotify(dotName));
        }
    }
}
