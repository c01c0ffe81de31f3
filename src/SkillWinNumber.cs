using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The chips a skill effect won: the number (effect/skill_win_num) pops up at a point of the
    /// effect, stays, fades out and goes.
    /// </summary>
    public static class SkillWinNumber
    {
        /// <summary>The effect's explosion (effect/&lt;explode&gt;) at a point, and the chips won there.</summary>
        public static void ShowExplosion(Transform effect, string explode, Vector2 pos, long gain, float stay = 2f)
        {
            GameObject explodeGo = Asset.LoadPrefab(effect, "effect", explode);
            if (explodeGo != null)
            {
                explodeGo.transform.localPosition = pos;
            }
            Show(effect, pos, gain, stay);
        }

        public static void Show(Transform effect, Vector2 pos, long gain, float stay = 2f)
        {
            GameObject numGo = Asset.LoadPrefab(effect, "effect", "skill_win_num");
            if (numGo == null)
            {
                return;
            }
            numGo.transform.localPosition = pos;
            numGo.GetComponent<Text>().text = Utils.GetGainNumberString(gain);
            numGo.transform.localScale = Vector3.zero;
            numGo.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.2f, 1.2f, 1.2f, 1f),
                GAction.ScaleTo(0.1f, 1f, 1f, 1f),
                GAction.DelayTime(stay),
                GAction.FadeTo(0.5f, 0f),
                GAction.RemoveSelf()
            ));
        }
    }
}
