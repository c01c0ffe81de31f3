/*
 * Shows a counter in a TextMesh and plays scale and fade animations on its GameObject through
 * GAction sequences. Start writes the starting value, so text must be assigned before then, and
 * NumberAdd raises the value and refreshes the display.
 */
using UnityEngine;

namespace Fish
{
    public class GameEffectCounter : MonoBehaviour
    {
        private int count = 1;//保底翻倍计数
        public TextMesh text;
        // Start is called before the first frame update
        void Start()
        {
            Init();
        }
        void Init()
        {
            text.text = count.ToString();
        }
        public void NumberAdd()
        {
            ++count;
            // The display changes only when written, so it is rewritten after every increment.
            text.text = count.ToString();
        }
        public void AddEffect()
        {
            this.gameObject.RunAction(GAction.Sequence(
                GAction.ScaleBy(0,1.5f,1.5f,1),
                GAction.ScaleBy(1, 0.666f, 0.666f, 1))
                );
        }
        /// <summary>
        /// With the default delayTime of 0, the DelayTime step waits no time.
        /// </summary>
        public void DisappearEffect(float delayTime = 0)
        {
            //逐渐消失
            this.gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(delayTime),
                GAction.BlendTo(1, 0)));
        }
        public void AppearEffect()
        {
            this.gameObject.RunAction(GAction.Sequence(
              GAction.ScaleTo(0, 0, 0, 1),
              GAction.ScaleTo(0.5f, 1, 1, 1)));
        }
    }
}
