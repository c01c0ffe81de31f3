/*
 * Shows one title-and-description tip at a world position on "activity_tips_show" and hides it on
 * "activity_tips_hide". A tip with autoHide false is sticky: it starts hidden, Update shows it on
 * the next frame, and a later left mouse press closes it.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Fish
{
    public class AchievementTips : MonoBehaviour
    {
        public GameObject view;
        public Text title;
        public Text desc;
        bool autoHide = true;

        void OnEnable()
        {
            EventCenter.Listen("activity_tips_show", OnEvtShow);
            EventCenter.Listen("activity_tips_hide", OnEvtHide);
        }

        void OnDisable()
        {
            EventCenter.Ignore("activity_tips_show", OnEvtShow);
            EventCenter.Ignore("activity_tips_hide", OnEvtHide);
        }

        void OnEvtShow(params object[] arr)
        {
            view.transform.position = (Vector3)arr[0];
            title.text = (string)arr[1];
            desc.text = (string)arr[2];
            this.autoHide = (bool)arr[3];

            // Subtracting z sets the local z to zero while keeping x and y from the world
            // position.
            view.transform.localPosition -=
                new Vector3(0, 0, view.transform.localPosition.z);

            view.SetActive(autoHide);
        }

        void OnEvtHide(params object[] arr)
        {
            // A sticky tip hidden by event stays hidden.
            autoHide = true;
            view.SetActive(false);
        }

        void Update()
        {
            if (autoHide)
            {
                return;
            }

            if (!view.activeSelf)
            {
                view.SetActive(true);
                // Returning here keeps the press that opened the tip from also closing it in the
                // same frame.
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                autoHide = true;
                view.SetActive(false);
            }
        }
    }
}
