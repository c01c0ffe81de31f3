using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Coins with no gold behind them, for show (a boss's awakened explosions): one effect on the UI
    /// view, made on first use. PlayAveragePos spreads bursts of coins evenly over the
    /// screen, which then fly to the seat's cannon, or to the boss score panel when the gold is
    /// not recovered to the seat; no balance changes.
    /// </summary>
    public class GameEffectFakeCoin : MonoBehaviour
    {
        private const int COINS_PER_BURST = 5;
        private const float COIN_SIZE = 56;

        private static GameEffectFakeCoin inst;

        public GameObject coin;

        public static GameEffectFakeCoin Inst()
        {
            if (!inst)
            {
                inst = Asset.LoadPrefab<GameEffectFakeCoin>(UI.view, "effect", "fake_coin");
            }
            return inst;
        }

        /// <summary>
        /// A burst at the middle of each of columns x rows equal cells of the screen, each moved
        /// up to jitter at random, all flying to the seat (isRecovery) or the boss score panel.
        /// </summary>
        public void PlayAveragePos(int seatId, int columns, int rows, float jitter, bool isRecovery)
        {
            coin.SetActive(false);
            Vector2 target = isRecovery
                ? Position.GetFirePositionUI(Position.GetRelativeSeat(seatId))
                : Position.GetBossScorePanelPositionUI();
            float cellWidth = Position.uiWidth / columns;
            float cellHeight = Position.uiHeight / rows;
            for (int c = 0; c < columns; c++)
            {
                for (int r = 0; r < rows; r++)
                {
                    Vector2 centre = new Vector2(cellWidth * (c + 0.5f) - Position.halfUIWidth, cellHeight * (r + 0.5f) - Position.halfUIHeight)
                        + new Vector2(UnityEngine.Random.Range(-jitter, jitter), UnityEngine.Random.Range(-jitter, jitter));
                    Burst(centre, target, 0.1f * (c * rows + r));
                }
            }
        }

        private void Burst(Vector2 from, Vector2 target, float delay)
        {
            float flyTime = Mathf.Log10(Vector2.Distance(from, target) + 1) / 3.5f;
            for (int i = 0; i < COINS_PER_BURST; i++)
            {
                GameObject go = Instantiate(coin, transform);
                go.transform.localPosition = from;
                // The coins of a burst spread in a ring around its centre.
                float angle = i * 2 * (float)System.Math.PI / COINS_PER_BURST;
                Vector2 spot = from + new Vector2((float)System.Math.Cos(angle), (float)System.Math.Sin(angle)) * COIN_SIZE;
                go.RunAction(GAction.Sequence(
                    GAction.DelayTime(delay + 0.04f * i),
                    GAction.Show(),
                    GAction.MoveTo(0.2f, spot).Ease(EaseType.QuadOut),
                    GAction.DelayTime(0.5f),
                    GAction.MoveTo(flyTime, target).Ease(EaseType.QuadIn),
                    GAction.RemoveSelf()
                ));
            }
        }

        private void OnDestroy()
        {
            if (inst == this)
            {
                inst = null;
            }
        }
    }
}
