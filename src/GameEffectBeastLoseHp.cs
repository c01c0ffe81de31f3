using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The hit points a big monster lost, shown at the monster: "-1,234" pops up, rises while
    /// fading and removes itself after about 1.5 s; a hit of the local user shows in the colour
    /// font, the others' in the grey one.
    /// </summary>
    public class GameEffectBeastLoseHp : MonoBehaviour
    {
        public Text hp_text;

        public void Play(Vector2 fishPos, long loseHp, long userId)
        {
            transform.localPosition = fishPos + new Vector2(UnityEngine.Random.Range(-40f, 40f), 60);
            hp_text.font = Asset.LoadFnt(userId == Me.userId ? "fnt_turntable" : "fnt_turntable_grey", "fnt");
            hp_text.text = "-" + Utils.GetGainNumberString(loseHp);
            transform.localScale = Vector3.zero;
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.15f, 1.3f, 1.3f),
                GAction.ScaleTo(0.1f, 1f, 1f),
                GAction.Spawn(
                    GAction.MoveBy(1.2f, new Vector3(0, 80, 0)),
                    GAction.Sequence(
                        GAction.DelayTime(0.6f),
                        GAction.FadeTo(0.6f, 0)
                    )
                ),
                GAction.RemoveSelf()
            ));
        }
    }
}
