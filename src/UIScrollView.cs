/*
 * Builds a list from its first child as template. Awake keeps that child as original. Copy(0)
 * reuses it, other indices clone it, and Load adds a prefab from a bundle. SetItem places an item
 * a given number of slots from the template's own offsets and stretches this container to end
 * after that item.
 */
using DG.Tweening;
using UnityEngine;

namespace Fish
{
    public class UIScrollView : MonoBehaviour
    {
        public bool horizontal;
        private GameObject original;

        public void Clear(bool clearAll = false)
        {
            // With start -1 the loop also destroys child 0, the template; otherwise the template
            // is kept and hidden. Destroy takes effect at the end of the frame, so childCount
            // still counts these children until then.
            int start = clearAll ? -1 : 0;
            for (int i = transform.childCount - 1; i > start; --i)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            if (!clearAll && original != null)
            {
                original.SetActive(false);
            }
        }

        public GameObject Copy(int index)
        {
            if (original == null)
            {
                return null;
            }
            if (index == 0)
            {
                original.SetActive(true);
                return original;
            }
            GameObject go = Instantiate(original, transform);
            SetItem(index, go);
            return go;
        }

        public GameObject Load(string bundleName, string prefabName, int index = -1)
        {
            GameObject go = Asset.LoadPrefab(transform, bundleName, prefabName);
            // The loaded prefab is already the last child, so by default it takes the slot after
            // the others.
            SetItem(index == -1 ? transform.childCount - 1 : index, go);
            return go;
        }

        private void SetItem(int index, GameObject go)
        {
            RectTransform item = go.GetComponent<RectTransform>();
            if (horizontal)
            {
                float width = item.sizeDelta.x;
                float start = item.offsetMin.x;
                // Example: width 100 and a template left edge of 10 put index 2 at 210 to 310, and
                // the container's right edge at 310.
                item.offsetMin = new Vector2(start + width * index, item.offsetMin.y);
                item.offsetMax = new Vector2(start + width * (index + 1), item.offsetMax.y);
                RectTransform rect = transform.GetComponent<RectTransform>();
                rect.offsetMin = new Vector2(0, 0);
                rect.offsetMax = new Vector2(start + width * (index + 1), 0);
            }
            else
            {
                float height = item.sizeDelta.y;
                float start = item.offsetMax.y;
                item.offsetMax = new Vector2(item.offsetMax.x, start - height * index);
                item.offsetMin = new Vector2(item.offsetMin.x, start - height * (index + 1));
                RectTransform rect = transform.GetComponent<RectTransform>();
                rect.offsetMax = new Vector2(0, 0);
                rect.offsetMin = new Vector2(0, start - height * (index + 1));
            }
        }

        public void AnimListX(float dist)
        {
            for (int i = 0, l = transform.childCount; i < l; ++i)
            {
                RectTransform rect = transform.GetChild(i).GetComponent<RectTransform>();
                rect.anchoredPosition += new Vector2(dist, 0);
                // Each child starts dist away and slides back to x 0 in 0.2 s, the i-th one after
                // 0.1*i s, so the rows enter one after another.
                rect.DOAnchorPosX(0, 0.2f).SetDelay(0.1f * i);
            }
        }

        private void Awake()
        {
            if (transform.childCount > 0)
            {
                original = transform.GetChild(0).gameObject;
            }
        }
    }
}
