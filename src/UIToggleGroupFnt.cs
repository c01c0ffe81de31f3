/*
 * Swaps fonts by toggle state. Refresh hooks every child Toggle so that its direct children named
 * Text get the select font when on and the normal font when off, then switches each toggle on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UIToggleGroupFnt : MonoBehaviour
    {
        public Font normal;
        public Font select;

        public void Refresh()
        {
            ToggleGroup toggleGroup = GetComponent<ToggleGroup>();
            for (int i = 0, l = transform.childCount; i < l; ++i)
            {
                Transform child = transform.GetChild(i);
                Toggle toggle = child.GetComponent<Toggle>();
                toggle.onValueChanged.AddListener(
                    delegate (bool value)
                    {
                        // child is declared inside the loop, so each listener captures its own
                        // toggle rather than the last one.
                        OnSelect(child, value);
                    }
                );
                toggle.isOn = true;
            }
        }

        private void OnSelect(Transform toggle, bool isOn)
        {
            for (int i = 0, l = toggle.childCount; i < l; ++i)
            {
                Transform child = toggle.GetChild(i);
                if (child.name == "Text")
                {
                    child.GetComponent<Text>().font = isOn ? select : normal;
                }
            }
        }
    }
}
