using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The multiple wheel beside the seat's cannon (pt): its segments show the fish's score
    /// multiples (scoresConfig), it spins and stops with the multiple the gold was won at (gold
    /// over the weapon's multiple, the closest segment) under the pointer at the top, then the
    /// won gold counts up in its middle. Then the property event evtId fires (when one was
    /// given), so the balance changes then, and the wheel fades and removes itself after about
    /// 3.5 s.
    /// </summary>
    public class GameEffectTurntable : MonoBehaviour
    {
        private const float SPIN_TIME = 1.5f;
        private const float ROLL_TIME = 0.5f;

        public Transform wheel;
        public Text gold_text;
        public Text name_text;

        public Vector2 pt;
        public int seatId;
        public int fishId;
        public int fishResId;
        public int gold;
        public int[] scoresConfig;
        public int weaponId;
        public int evtId;

        private bool rolling;
        private float rolled;

        private void Start()
        {
            float side = Position.GetRelativeSeat(seatId) > 2 ? -1 : 1;
            transform.localPosition = pt + new Vector2(0, 200 * side);
            Config.Fish fish = Config.GetFish(fishResId);
            name_text.text = fish != null ? Config.Str(fish.fishName) : "";

            int count = scoresConfig != null ? scoresConfig.Length : 0;
            float step = count > 0 ? 360f / count : 0;
            for (int i = 0; i < count; i++)
            {
                // Segment i sits i steps clockwise from the pointer.
                Transform segment = wheel.Find("score" + i);
                segment.localRotation = Quaternion.Euler(0, 0, -i * step);
                segment.GetComponent<Text>().text = "x" + scoresConfig[i];
            }
            Config.Weapon weapon = Config.GetWeapon(weaponId);
            int stopIndex = ClosestIndex(scoresConfig, weapon != null && weapon.multiple > 0 ? gold / weapon.multiple : gold);

            gold_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            gold_text.gameObject.SetActive(false);
            wheel.localRotation = Quaternion.Euler(0, 0, 0);
            transform.localScale = Vector3.zero;
            wheel.gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(0.2f),
                GAction.RotateBy(SPIN_TIME, 360 * 3 + stopIndex * step).Ease(EaseType.CubicOut)
            ));
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.2f, 1f, 1f),
                GAction.DelayTime(SPIN_TIME),
                GAction.CallFunc(() =>
                {
                    gold_text.gameObject.SetActive(true);
                    rolling = true;
                }),
                GAction.DelayTime(ROLL_TIME + 0.2f),
                GAction.CallFunc(() =>
                {
                    if (evtId != 0)
                    {
                        EventCenter.Trigger(PropertyEvents.event_add_property, evtId);
                    }
                }),
                GAction.DelayTime(0.8f),
                GAction.FadeTo(0.3f, 0),
                GAction.RemoveSelf()
            ));
        }

        private void Update()
        {
            if (!rolling || rolled >= ROLL_TIME)
            {
                return;
            }
            rolled += Time.deltaTime;
            gold_text.text = Utils.GetGainNumberString((long)(gold * (double)Mathf.Clamp01(rolled / ROLL_TIME)));
        }

        /// <summary>The index of the value closest to target; 0 for no values.</summary>
        internal static int ClosestIndex(int[] values, int target)
        {
            int best = 0;
            for (int i = 1; values != null && i < values.Length; i++)
            {
                if (Mathf.Abs(values[i] - target) < Mathf.Abs(values[best] - target))
                {
                    best = i;
                }
            }
            return best;
        }
    }
}
