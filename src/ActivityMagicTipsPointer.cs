/*
 * Makes an image act as a press-and-hold trigger for the shared tip, sending its position, texts,
 * its parent's name as the toggle key, close-on-click and keep-z.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Fish
{
    public class ActivityMagicTipsPointer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public string title;
        public string desc;


        private void Awake()
        {
            // Pixels with alpha below 0.1 do not take pointer events, so transparent corners don't
            // open the tip.
            transform.GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            EventCenter.Trigger("activity_tips_show", transform.position, title, desc, true,transform.parent.name, true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // With close-on-click set on press, the tip ignores this hide and closes on the next
            // mouse press.
            EventCenter.Trigger("activity_tips_hide");
        }


    }
}
