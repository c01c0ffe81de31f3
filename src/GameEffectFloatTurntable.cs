using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// A small multiple wheel (or number) that floats over a caught fish: it follows the fish
    /// (fishGo) while it is there, its segments show the fish's score multiples (scoresConfig)
    /// and it spins to the multiple the gold was won at (gold over the seat's weapon multiple,
    /// the closest segment); then the won gold shows, and it flies to ptTo, the seat's cannon,
    /// shrinking, and removes itself. The balance is changed by the other gold effects of the
    /// catch.
    /// </summary>
    public class GameEffectFloatTurntable : MonoBehaviour
    {
        private const float SPIN_TIME = 1.2f;

        public Transform wheel;
        public Text gold_text;

        public Vector2 ptFrom;
        public Vector2 ptTo;
        public int[] scoresConfig;
        public GameObject fishGo;
        public int fishId;
        public int seatId;
        public int gold;

        private bool following = true;

        private void Start()
        {
            transform.localPosition = ptFrom;
            int count = scoresConfig != null ? scoresConfig.Length : 0;
            float step = count > 0 ? 360f / count : 0;
            for (int i = 0; i < count; i++)
            {
                // Segment i sits i steps clockwise from the pointer at the top.
                Transform segment = wheel.Find("score" + i);
                segment.localRotation = Quaternion.Euler(0, 0, -i * step);
                segment.GetComponent<Text>().text = "x" + scoresConfig[i];
            }
            PlayerInfo player = Game.players != null ? Game.players.Get(seatId) : null;
            int multiple = player != null && player.curWeapon != null ? player.curWeapon.multiple : 0;
            int stopIndex = GameEffectTurntable.ClosestIndex(scoresConfig, multiple > 0 ? gold / multiple : gold);

            gold_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            gold_text.text = Utils.GetGainNumberString(gold);
            gold_text.gameObject.SetActive(false);
            wheel.localRotation = Quaternion.Euler(0, 0, 0);
            wheel.gameObject.RunAction(GAction.RotateBy(SPIN_TIME, 360 * 2 + stopIndex * step).Ease(EaseType.CubicOut));

            float flyTime = Mathf.Log10(Vector2.Distance(ptFrom, ptTo) + 1) / 3.5f;
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(SPIN_TIME),
                GAction.CallFunc(() => gold_text.gameObject.SetActive(true)),
                GAction.DelayTime(0.8f),
                GAction.CallFunc(() => following = false),
                GAction.Spawn(
                    GAction.MoveTo(flyTime, ptTo).Ease(EaseType.QuadIn),
                    GAction.ScaleTo(flyTime, 0.3f, 0.3f)
                ),
                GAction.RemoveSelf()
            ));
        }

        private void Update()
        {
            // The fish swims on while the wheel spins; once it is gone the wheel stays put.
            if (following && fishGo)
            {
                transform.localPosition = Position.View2UI(fishGo.transform.position);
            }
        }
    }
}
