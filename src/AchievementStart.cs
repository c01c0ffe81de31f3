/*
 * Plays the achievement intro. After three seconds it hides its decorative parts, then moves and
 * shrinks the remaining object toward a point set from Position's half sizes. When that finishes
 * it raises "show_achievement_btn" and destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
namespace Fish
{
    public class AchievementStart : MonoBehaviour
    {
        public Image title;
        public GameObject go;
        public GameObject bg;
        public GameObject saoguang;
        void Start()
        {
            Vector2 endPos = new Vector2(Position.halfUIWidth - 40, -Position.halfUIHeight + 140);
            go.RunAction(GAction.Sequence(GAction.DelayTime(3), GAction.CallFunc(() => 
            {
                saoguang.SetActive(false);
                bg.SetActive(false);
                title.gameObject.SetActive(false);
            }), 
            GAction.Spawn(GAction.MoveTo(0.5f, endPos).Ease(EaseType.SineOut), GAction.ScaleTo(0.5f,0.5f,0.5f)),
            GAction.CallFunc(OnAniEnd)));
        }

        void OnAniEnd()
        {
            EventCenter.Trigger("show_achievement_btn");
            GameObject.Destroy(gameObject);
        }
    }
}
