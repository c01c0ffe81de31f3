/*
 * Rolls a Text number toward a target by adding a fixed step each frame; Init sets the value and
 * Set picks the step. Steps are integer divisions by the target frame rate, so at 60 fps a rise
 * moves 2000/60 = 33 per frame. A lower target restarts from 0 with step value/60, reaching it in
 * about one second, after which Update drops back to 1000/60 = 16.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UIRollPool : MonoBehaviour
    {
        private Text pool;
        private long curr;
        private long next;
        private long step;
        private bool reset;

        public void Init(long value)
        {
            curr = next = value;
            step = 1000 / Application.targetFrameRate;
        }

        public void Set(long value)
        {
            next = value;
            if (next > curr)
            {
                step = 2000 / Application.targetFrameRate;
            }
            else if (next == curr)
            {
                step = 1000 / Application.targetFrameRate;
            }
            else
            {
                curr = 0;
                next = value;
                step = next / Application.targetFrameRate;
                reset = true;
            }
        }

        // Start is called before the first frame update
        private void Start()
        {
            pool = GetComponent<Text>();
        }

        // Update is called once per frame
        private void Update()
        {
            if (reset && curr + step >= next)
            {
                step = 1000 / Application.targetFrameRate;
                reset = false;
            }
            curr += step;
            pool.text = Utils.GetGainNumberString(curr);
        }
    }
}
