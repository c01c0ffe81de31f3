using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// A passing tip text (prefab message_tip of ui_common, on top of the canvas) that goes after
    /// the seconds given.
    /// </summary>
    public class MessageTip
    {
        public static readonly MessageTip Inst = new MessageTip();

        public void Show(string text, float seconds)
        {
            GameObject tip = Asset.LoadPrefab(UI.canvas, "ui_common", "message_tip");
            if (tip == null)
            {
                return;
            }
            tip.transform.SetAsLastSibling();
            tip.transform.Find("text").GetComponent<Text>().text = text;
            Object.Destroy(tip, seconds);
        }
    }
}
