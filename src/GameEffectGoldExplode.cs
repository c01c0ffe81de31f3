using UnityEngine;

namespace Fish
{
    /// <summary>
    /// A burst of coins where a fish blew up (pt): eight coins fly out in a ring, fall a little
    /// while fading, and the burst removes itself after about a second. The caller's scale of
    /// the burst is kept.
    /// </summary>
    public class GameEffectGoldExplode : MonoBehaviour
    {
        private const int COIN_COUNT = 8;
        private const float RADIUS = 120;

        public GameObject coin;

        public Vector2 pt;

        private void Start()
        {
            transform.localPosition = pt;
            for (int i = 0; i < COIN_COUNT; i++)
            {
                GameObject go = i == 0 ? coin : Instantiate(coin, transform);
                go.transform.localPosition = Vector3.zero;
                float angle = i * 2 * (float)System.Math.PI / COIN_COUNT;
                Vector3 spot = new Vector3((float)System.Math.Cos(angle), (float)System.Math.Sin(angle), 0) * RADIUS;
                go.RunAction(GAction.Sequence(
                    GAction.MoveTo(0.3f, spot).Ease(EaseType.QuadOut),
                    GAction.Spawn(
                        GAction.MoveBy(0.6f, new Vector3(0, -60, 0)),
                        GAction.FadeTo(0.6f, 0)
                    )
                ));
            }
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(0.9f),
                GAction.RemoveSelf()
            ));
        }
    }
}
