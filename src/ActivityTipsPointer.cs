/*
 * Raises tip events for this object. Pressing sends its position, title, description and autoHide
 * flag on "activity_tips_show", and releasing hides the tip when autoHide is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fish
{
    public class ActivityTipsPointer : MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler
    {
        public string title;
        public string desc;
        public bool autoHide = true;

        public void OnPointerDown(PointerEventData eventData)
        {
            EventCenter.Trigger("activity_tips_show", this.transform.position, this.title, this.desc, this.autoHide);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Sticky tips stay up after release; the tip components close them on a later mouse
            // press.
            if (this.autoHide)
            {
                EventCenter.Trigger("activity_tips_hide");
            }
        }
    }
}
