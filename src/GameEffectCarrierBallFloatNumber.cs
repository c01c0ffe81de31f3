using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The gain under a boss's gold carrier ball: it counts up from 0 to gain over 1.5 s, in the
    /// colour font for the local seat and the grey one for the others, and pops when done. It
    /// goes with the carrier ball.
    /// </summary>
    public class GameEffectCarrierBallFloatNumber : MonoBehaviour
    {
        private const float ROLL_TIME = 1.5f;

        public Text gain_text;

        public int gain;
        public int seatId;

        private float rolled;

        private void Start()
        {
            gain_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            gain_text.text = "0";
        }

        private void Update()
        {
            if (rolled >= ROLL_TIME)
            {
                return;
            }
            rolled += Time.deltaTime;
            gain_text.text = Utils.GetGainNumberString((long)(gain * (double)Mathf.Clamp01(rolled / ROLL_TIME)));
            if (rolled >= ROLL_TIME)
            {
                gain_text.gameObject.RunAction(GAction.Sequence(
                    GAction.ScaleTo(0.15f, 1.3f, 1.3f),
                    GAction.ScaleTo(0.15f, 1f, 1f)
                ));
            }
        }
    }
}
