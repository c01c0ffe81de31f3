using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// Coins won from a fish: after goldDelayTime they burst out of the fish into one or two rows,
    /// the won number shows above them, and they fly one after another to ptTo, the seat's cannon
    /// (to the boss score panel when the gold is not recovered to the seat, as for the fish a
    /// boss's round takes). The coin count follows the fish's value, up to 5 for small fish and 10
    /// for the big types (3 and up). Gold above the fish's base score at the weapon's multiple
    /// shows its extra multiple ("x2"). When the last coin lands, the property event evtId fires
    /// (when one was given), so the balance changes then.
    /// </summary>
    public class GameEffectGoldFly : MonoBehaviour
    {
        private const float COIN_SIZE = 56;

        public GameObject coin;
        public Text gold_text;
        public Text multiple_text;

        public Vector2 ptFrom;
        public Vector2 ptTo;
        public int fishValue;
        public int fishType;
        public int seatId;
        public int gold;
        public float goldDelayTime;
        public bool isRecovery;
        public int basicScoreConfig;
        public int weaponId;
        public int evtId;

        private void Start()
        {
            Vector2 target = isRecovery ? ptTo : Position.GetBossScorePanelPositionUI();
            int count = Mathf.Clamp(fishValue, 1, fishType >= 3 ? 10 : 5);
            int perRow = count > 5 ? Mathf.CeilToInt(count * 0.5f) : count;
            // Keeps the rows inside the screen for a fish at its edge.
            float originX = Mathf.Clamp(ptFrom.x - COIN_SIZE * (perRow - 1) * 0.5f,
                COIN_SIZE - Position.halfUIWidth, Position.halfUIWidth - COIN_SIZE * perRow);
            float originY = Mathf.Clamp(ptFrom.y, COIN_SIZE * 2 - Position.halfUIHeight, Position.halfUIHeight - COIN_SIZE * 2);
            // Flight time grows with the log of the distance: about 0.86 s for 1000 units.
            float flyTime = Mathf.Log10(Vector2.Distance(ptFrom, target) + 1) / 3.5f;

            float landTime = 0;
            for (int i = 0; i < count; i++)
            {
                GameObject go = i == 0 ? coin : Instantiate(coin, transform);
                int row = i / perRow;
                int col = i % perRow;
                // A second row sits half a coin to the right, between the coins of the first.
                Vector2 spot = new Vector2(originX + col * COIN_SIZE + (row == 0 ? 0 : COIN_SIZE * 0.5f),
                    originY + COIN_SIZE * 0.5f - row * COIN_SIZE);
                float wait = goldDelayTime + 0.05f * i;
                go.transform.localPosition = ptFrom;
                go.SetActive(false);
                go.RunAction(GAction.Sequence(
                    GAction.DelayTime(wait),
                    GAction.Show(),
                    GAction.MoveTo(0.2f, spot).Ease(EaseType.QuadOut),
                    GAction.DelayTime(0.6f),
                    GAction.MoveTo(flyTime, target).Ease(EaseType.QuadIn),
                    GAction.RemoveSelf()
                ));
                landTime = Mathf.Max(landTime, wait + 0.8f + flyTime);
            }

            ShowNumber(new Vector2(ptFrom.x, originY + COIN_SIZE * 1.5f));

            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(landTime),
                GAction.CallFunc(() =>
                {
                    if (evtId != 0)
                    {
                        EventCenter.Trigger(PropertyEvents.event_add_property, evtId);
                    }
                    if (isRecovery && seatId == Game.seatId)
                    {
                        Audio.PlayEffect("gold_fly", false);
                    }
                }),
                GAction.RemoveSelf()
            ));
        }

        /// <summary>The text above the coins; no text when there is nothing to show.</summary>
        protected virtual string NumberText()
        {
            return gold > 0 ? Utils.GetGainNumberString(gold) : null;
        }

        /// <summary>How many times the fish's base score at the weapon's multiple the gold is; 1 when unknown.</summary>
        private int ExtraMultiple()
        {
            Config.Weapon weapon = Config.GetWeapon(weaponId);
            if (weapon == null || weapon.multiple <= 0 || basicScoreConfig <= 0)
            {
                return 1;
            }
            return Mathf.Max(1, gold / (weapon.multiple * basicScoreConfig));
        }

        private void ShowNumber(Vector2 pos)
        {
            string text = NumberText();
            gold_text.gameObject.SetActive(text != null);
            int extra = ExtraMultiple();
            multiple_text.gameObject.SetActive(text != null && extra > 1);
            if (text == null)
            {
                return;
            }
            // The local player's number gets the colour font, the other seats' the grey one.
            gold_text.font = Asset.LoadFnt(seatId == Game.seatId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            gold_text.text = text;
            gold_text.transform.localPosition = pos;
            gold_text.transform.localScale = Vector3.zero;
            gold_text.gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(goldDelayTime + 0.2f),
                GAction.ScaleTo(0.15f, 1.2f, 1.2f),
                GAction.ScaleTo(0.1f, 1f, 1f)
            ));
            multiple_text.text = "x" + extra;
            multiple_text.transform.localPosition = pos + new Vector2(0, COIN_SIZE * 0.8f);
            multiple_text.transform.localScale = Vector3.zero;
            multiple_text.gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(goldDelayTime + 0.35f),
                GAction.ScaleTo(0.15f, 1.5f, 1.5f),
                GAction.ScaleTo(0.1f, 1f, 1f)
            ));
        }
    }
}
