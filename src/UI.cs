/*
 * Locks autorotation to the two landscape orientations and publishes the horizontal safe-area
 * inset in the static leftSpace and rightSpace, clamped to 0 to 55. Start always puts the inset on
 * the left. Update recomputes it whenever Input.deviceOrientation changes, moves it to the side
 * that matches the orientation and triggers the "device_orientation" event so listeners can lay
 * out again.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Fish
{
    public class UI : MonoBehaviour
    {
        public static Transform canvas;
        public static Transform popup;
        public static Transform view;
        public static Transform Effect;
        public static Transform EffectUpperRoot;
        public static float leftSpace;
        public static float rightSpace;

        private DeviceOrientation orientation;

        // Start is called before the first frame update
        private void Start()
        {
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = true; 
            Screen.autorotateToLandscapeRight = true;   
            Screen.autorotateToPortrait = false;  
            Screen.autorotateToPortraitUpsideDown = false; 

            // safeArea = 因为刘海手机 而被裁减空间
            Rect rect = Screen.safeArea;
            // A zero-width or NaN safe area leaves no inset on either side.
            if (rect.width == 0 || float.IsNaN(rect.x) || float.IsNaN(rect.width))
            {
                leftSpace = rightSpace = 0;
            }
            else
            {
                // Example: a safe area with x 132 and width 2172 on a 2436-wide screen gives
                // 132*2172/2436 ≈ 117.7, which is clamped to 55.
                leftSpace = rect.x * rect.width / Screen.width;
                leftSpace = Mathf.Clamp(leftSpace, 0, 55);
                rightSpace = 0;
            }

            Debug.LogWarningFormat("Orientation={0} x={1}, width={2} left={3}", Input.deviceOrientation, rect.x, rect.width, leftSpace);
        }

        // Update is called once per frame
        private void Update()
        {
            // The orientation field starts at its default value, so the first Update that reports
            // any other orientation runs this block.
            if (orientation != Input.deviceOrientation)
            {
                orientation = Input.deviceOrientation;
                Rect rect = Screen.safeArea;
                if (rect.width == 0 || float.IsNaN(rect.x) || float.IsNaN(rect.width))
                {
                    leftSpace = rightSpace = 0;
                }
                else
                {
                    float r = rect.x * rect.width / Screen.width;
                    r = Mathf.Clamp(r, 0, 55);
                    // Face-up, face-down or portrait readings keep the previous insets, but the
                    // event below still fires.
                    if (orientation == DeviceOrientation.LandscapeLeft)
                    {
                        leftSpace = r;
                        rightSpace = 0;
                    }
                    else if(orientation == DeviceOrientation.LandscapeRight)
                    {
                        leftSpace = 0;
                        rightSpace = r; 
                    }
                }
                Debug.LogWarningFormat("Update Orientation={0} x={1}, width={2} left={3}", Input.deviceOrientation, rect.x, rect.width, leftSpace);
                EventCenter.Trigger("device_orientation");
            }
        }
    }
}
