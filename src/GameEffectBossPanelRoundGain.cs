using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The gain number on a boss's round panel: StartRolling counts the shown number from where
    /// it is to the round gain over the given time; _NumberTextRollingEnd, at the boss's end,
    /// stops the count on the last gain and pops it.
    /// </summary>
    public class GameEffectBossPanelRoundGain : MonoBehaviour
    {
        public Text gain_text;

        public int bossId;

        private long from;
        private long to;
        private long shown;
        private float time;
        private float elapsed;
        private bool rolling;

        public void StartRolling(long gain, float time)
        {
            from = shown;
            to = gain;
            this.time = time;
            elapsed = 0;
            rolling = true;
        }

        public void _NumberTextRollingEnd()
        {
            rolling = false;
            Show(to);
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.15f, 1.3f, 1.3f),
                GAction.ScaleTo(0.15f, 1f, 1f)
            ));
        }

        private void Update()
        {
            if (!rolling)
            {
                return;
            }
            elapsed += Time.deltaTime;
            float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
            Show(from + (long)((to - from) * (double)t));
            rolling = t < 1;
        }

        private void Show(long value)
        {
            shown = value;
            gain_text.text = Utils.GetGainNumberString(value);
        }
    }
}
