/*
 * Scales a RectTransform uniformly so it covers the canvas, also in the editor. It fits the height
 * first; if the canvas is wider in aspect than the element, it fits the width instead. Example: a
 * 1136x640 canvas and a 1000x640 element give scale 1, then 1136/1000 = 1.136.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Fish
{
    [ExecuteInEditMode]
    public class UISpineAdapt : MonoBehaviour
    {
        private RectTransform bg;

        // Start is called before the first frame update
        private void Start()
        {
            bg = GetComponent<RectTransform>();
            Adapt();
        }

        private void Adapt()
        {
            Canvas canvas = FindObjectOfType<Canvas>();
            float screenW = canvas.GetComponent<RectTransform>().rect.width;
            float screenH = canvas.GetComponent<RectTransform>().rect.height;

            float ratio = screenH / bg.sizeDelta.y;
            bg.localScale = new Vector3(ratio, ratio, 1);

            if (screenW / screenH > bg.sizeDelta.x / bg.sizeDelta.y)
            {
                float tempRatio = screenW / bg.sizeDelta.x;
                bg.localScale = new Vector3(tempRatio, tempRatio, 1);
            }
        }
    }
}
