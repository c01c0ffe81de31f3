using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// In-game tip text by kind (prefab message_tip2 of ui_common, on top of the canvas): a new
    /// tip replaces the one of its kind still shown, and each goes after two seconds.
    /// </summary>
    public class MessageTip2
    {
        public enum MessageTypes
        {
            skill,
        }

        private const float Seconds = 2f;

        public static readonly MessageTip2 Inst = new MessageTip2();

        private readonly Dictionary<MessageTypes, GameObject> shown = new Dictionary<MessageTypes, GameObject>();

        public void Show(string text, MessageTypes type)
        {
            GameObject old;
            if (shown.TryGetValue(type, out old) && old != null)
            {
                Object.Destroy(old);
            }
            GameObject tip = Asset.LoadPrefab(UI.canvas, "ui_common", "message_tip2");
            if (tip == null)
            {
                return;
            }
            tip.transform.SetAsLastSibling();
            tip.transform.Find("text").GetComponent<Text>().text = text;
            Object.Destroy(tip, Seconds);
            shown[type] = tip;
        }
    }
}
