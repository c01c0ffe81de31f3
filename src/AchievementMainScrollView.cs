/*
 * Lays out the category rows as a vertical list spaced by cellHeight. The first child serves as a
 * template: Copy reuses it for index 0 and clones it for every other index. rectTransforms records
 * the rows in the order Copy is called, and InsertItem and ResetList treat that order as list
 * positions. InsertItem opens a gap of subHeight below one row, pushing later rows down and
 * lowering this container's bottom edge to match; ResetList restores plain spacing. Clear must run
 * before a rebuild, since it empties both collections and destroys every child except the
 * template.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fish
{
    public class AchievementMainScrollView : MonoBehaviour
    {
        public Dictionary<int, AchievementMainItem> mainItemDic = new Dictionary<int, AchievementMainItem>();
        GameObject original;
        List<RectTransform> rectTransforms = new List<RectTransform>();
        public float cellHeight = 73;

        private void Awake()
        {
            Transform tran = transform.GetChild(0);
            if (tran != null)
            {
                original = tran.gameObject;
            }
        }

        public void Clear()
        {
            rectTransforms.Clear();
            mainItemDic.Clear();
            // The loop stops above 0 so that the template child survives.
            for (int i = transform.childCount - 1; i > 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            if (original != null)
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
                rectTransforms.Add(original.GetComponent<RectTransform>());
                return original;
            }

            GameObject go = Instantiate(original, transform);
            RectTransform rect = go.GetComponent<RectTransform>();
            rectTransforms.Add(rect);
            // Row n sits n cells down: with cellHeight 73, index 3 goes to y = -219.
            rect.anchoredPosition = new Vector2(0, -cellHeight * index);
            return go;
        }

        public void InsertItem(int index, float subHeight)
        {
            RectTransform rectTran = GetComponent<RectTransform>();

            int tempCount = rectTransforms.Count;

            for (int i = 1; i < tempCount; i++)
            {
                rectTransforms[i].anchoredPosition = new Vector2(0, -cellHeight * i);
            }

            if (rectTransforms.Count <= 0)
            {
                return;
            }
            rectTran.offsetMax = Vector2.zero;
            // The container is made one cell taller than the row count, measured from row 0's top
            // edge.
            rectTran.offsetMin = new Vector2(0, rectTransforms[0].offsetMax.y - cellHeight * (tempCount + 1));

            for (int i = tempCount - 1; i > 0; i--)
            {
                RectTransform item = rectTransforms[i];
                // Example with cellHeight 73, five rows, index 1 and subHeight 162: rows 2–4 move
                // from -146, -219, -292 to -308, -381, -454, and the bottom edge drops a further
                // 162. Row 0 never moves.
                if (i > index)
                {
                    item.anchoredPosition -= new Vector2(0, subHeight);
                }
            }
            rectTran.offsetMax = Vector2.zero;
            rectTran.offsetMin = new Vector2(0, rectTran.offsetMin.y - subHeight);
        }

        public void ResetList()
        {
            RectTransform rectTran = GetComponent<RectTransform>();

            int tempCount = rectTransforms.Count;

            for (int i = 1; i < tempCount; i++)
            {
                rectTransforms[i].anchoredPosition = new Vector2(0, -cellHeight * i);
            }

            if (rectTransforms.Count <= 0)
            {
                return;
            }
            // Unlike InsertItem, this leaves offsetMax as it is.
            rectTran.offsetMin = new Vector2(0, rectTransforms[0].offsetMax.y - cellHeight * (tempCount + 1));
        }
    }
}
