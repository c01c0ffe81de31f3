using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// A scroll that unrolls beside the seat's cannon (pt), towards the middle of the table, with
    /// the caught fish's name and the won gold counting up from 0 over a second; it stays shown,
    /// then fades and removes itself after about 3.5 s.
    /// </summary>
    public class GameEffectGoldScroll : MonoBehaviour
    {
        private const float ROLL_TIME = 1f;

        public Text gold_text;
        public Text name_text;

        public Vector2 pt;
        public int seatId;
        public int gold;
        public int fishResId;

        private float rolled;

        private void Start()
        {
            // Seats 3 and 4 are drawn at the top, so their scroll hangs below the cannon.
            float side = Position.GetRelativeSeat(seatId) > 2 ? -1 : 1;
            transform.localPosition = pt + new Vector2(0, 150 * side);
            Config.Fish fish = Config.GetFish(fishResId);
            name_text.text = fish != null ? Config.Str(fish.fishName) : "";
            gold_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            gold_text.text = "0";
            transform.localScale = new Vector3(0, 1, 1);
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.2f, 1f, 1f),
                GAction.DelayTime(ROLL_TIME + 1.5f),
                GAction.FadeTo(0.5f, 0),
                GAction.RemoveSelf()
            ));
        }

        private void Update()
        {
            if (rolled >= ROLL_TIME)
            {
                return;
            }
            rolled += Time.deltaTime;
            gold_text.text = Utils.GetGainNumberString((long)(gold * (double)Mathf.Clamp01(rolled / ROLL_TIME)));
        }
    }
}
