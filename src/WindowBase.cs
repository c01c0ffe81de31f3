using System.Collections;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Base of the popup windows: on opening, the window's anchor (its content) pops from a small
    /// scale past full size and settles, then OnShown runs; CloseWindow removes the window.
    /// </summary>
    public class WindowBase : MonoBehaviour
    {
        public GameObject anchor;

        private void Awake()
        {
            StartCoroutine(PopIn());
        }

        private IEnumerator PopIn()
        {
            // 0.2 to 1.1 in 0.133 s, then back to 1 in 0.167 s.
            Transform content = anchor != null ? anchor.transform : transform;
            yield return ScaleTo(content, 0.2f, 1.1f, 0.13333334f);
            yield return ScaleTo(content, 1.1f, 1f, 0.16666667f);
            OnShown();
        }

        private static IEnumerator ScaleTo(Transform content, float from, float to, float duration)
        {
            for (float t = 0; t < duration; t += Time.deltaTime)
            {
                content.localScale = Vector3.one * (from + (to - from) * t / duration);
                yield return null;
            }
            content.localScale = Vector3.one * to;
        }

        /// <summary>
        /// Runs once the window has finished opening.
        /// </summary>
        protected virtual void OnShown()
        {
        }

        public void CloseWindow()
        {
            Destroy(gameObject);
        }
    }
}
