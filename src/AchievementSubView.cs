/*
 * Builds the sub-achievement rows from Achievement.inst.achieveSubs and indexes them by sub_id.
 * The template object is reused for the first row and cloned for the rest. InitList clears old
 * rows first and returns the total height of the new list.
 */
using Spine.Unity;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Fish
{
    public class AchievementSubView : MonoBehaviour
    {
        public GameObject orignal;
        public float cellHieght = 54;
        public Dictionary<int, AchievementSubItem> achievementSubItems = new Dictionary<int, AchievementSubItem> ();
        public float InitList()
        {
            Clear();
            for (int i = 0; i < Achievement.inst.achieveSubs.Count; i++)
            {
                AchievementSubItem item = Copy(i).GetComponent<AchievementSubItem>();
                item.SetData(Achievement.inst.achieveSubs[i]);
                // Dictionary.Add throws if two subs share a sub_id.
                achievementSubItems.Add(Achievement.inst.achieveSubs[i].sub_id,item);
            }
            // At the default of 54 per row, three subs give 162.
            return cellHieght * Achievement.inst.achieveSubs.Count;
        }

        public void Clear()
        {
            achievementSubItems.Clear();
            for (int i = transform.childCount - 1; i > 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            if (orignal != null)
            {
                orignal.SetActive(false);
            }
        }

        GameObject Copy(int index)
        {
            if (orignal == null)
            {
                return null;
            }
            if (index == 0 && orignal != null)
            {
                orignal.SetActive(true);
                return orignal;
            }
            GameObject go = Instantiate(orignal, transform);
            // Row n sits n cells below the template, which keeps its own position as row 0.
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -cellHieght * index);
            go.SetActive(true);
            return go;
        }
    }
}
