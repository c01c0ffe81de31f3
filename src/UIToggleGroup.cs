/*
 * Styles tab labels by toggle state. Refresh hooks every child Toggle so that its TextMeshPro
 * label at Background/Text takes the select or normal colour and font size. It then switches each
 * toggle on, which fires the listener for toggles that were off.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UIToggleGroup : MonoBehaviour
    {
        public Color normal;
        public Color select;

        public int normalFontSize;
        public int selectFontSize;

        public void Refresh()
        {
            ToggleGroup toggleGroup = GetComponent<ToggleGroup>();
            for (int i = 0, l = transform.childCount; i < l; ++i)
            {
                Transform child = transform.GetChild(i);
                Toggle toggle = child.GetComponent<Toggle>();
                TextMeshProUGUI label = child.Find("Background/Text").GetComponent<TextMeshProUGUI>();

                toggle.onValueChanged.AddListener(
                    delegate (bool value)
                    {
                        OnSelect(label, value);
                    }
                );
                // If the toggles share a ToggleGroup, each one turned on switches the others off,
                // so the last child ends selected and the rest restyle as normal.
                toggle.isOn = true;
            }
        }

        private void OnSelect(TextMeshProUGUI label, bool isOn)
        {

            if (isOn)
            {
                label.color = select;
                // A font size of 0 or below keeps the label's current size.
                if (selectFontSize > 0)
                    label.fontSize = selectFontSize;
            }
            else
            {
                label.color = normal;
                if (normalFontSize > 0)
                    label.fontSize = normalFontSize;
            }
        }
    }
}
