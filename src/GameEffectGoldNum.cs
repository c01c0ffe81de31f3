using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// A won number flashed where the fish was: it pops up at pt, rises a little while fading
    /// and removes itself after about 1.5 s. The local player's number gets the colour font, the
    /// other seats' the grey one.
    /// </summary>
    public class GameEffectGoldNum : MonoBehaviour
    {
        public Text num_text;

        public Vector2 pt;
        public int seatId;
        public int gold;

        private void Start()
        {
            transform.localPosition = pt;
            num_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            num_text.text = "+" + Utils.GetGainNumberString(gold);
            transform.localScale = Vector3.zero;
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.15f, 1.3f, 1.3f),
                GAction.ScaleTo(0.1f, 1f, 1f),
                GAction.DelayTime(0.6f),
                GAction.Spawn(
                    GAction.MoveBy(0.6f, new Vector3(0, 40, 0)),
                    GAction.FadeTo(0.6f, 0)
                ),
                GAction.RemoveSelf()
            ));
        }
    }
}
