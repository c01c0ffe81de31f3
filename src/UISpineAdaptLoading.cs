/*
 * Chooses a looping Spine start animation by screen width over height. From 1.7 to 1.8 the first
 * animation plays. Below 1.7 the second one plays and is also scaled by canvas height over 640,
 * and above 1.8 the third plays. A 4:3 screen (1.33) takes the second branch, and on a 768-high
 * canvas its scale is 1.2.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Fish
{
    public class UISpineAdaptLoading : MonoBehaviour
    {
        private SkeletonGraphic spine;

        // Start is called before the first frame update
        private void Start()
        {
            spine = GetComponent<SkeletonGraphic>();

            float ratio = ((float)Screen.width / (float)Screen.height);
            if ((ratio >= 1.7f) && (ratio <= 1.8f))
            {
                spine.AnimationState.SetAnimation(0, "main_start", true);
            }
            else if (ratio < 1.7f)
            {
                spine.AnimationState.SetAnimation(0, "main_start_ipad", true);
                Canvas canvas = FindObjectOfType<Canvas>();
                float screenH = canvas.GetComponent<RectTransform>().rect.height;
                float scaleRatio = screenH / 640;
                spine.transform.localScale = new Vector3(scaleRatio, scaleRatio, 1);
            }
            else
            {
                spine.AnimationState.SetAnimation(0, "main_start_iPhoneX", true);
            }
        }
    }
}
