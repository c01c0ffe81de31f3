/*
 * Shows a tip box sized to its description on "activity_tips_show" and hides it on
 * "activity_tips_hide", keeping the box's own z. It listens to the same events as AchievementTips,
 * so both react when both are enabled. A sticky tip (autoHide false) is shown by Update on the
 * next frame and closed by a later left mouse press.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class ActivityTips : MonoBehaviour
    {
        public Image bg;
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
            Vector3 pos = (Vector3)arr[0];
            bg.transform.position = new Vector3(pos.x, pos.y, bg.transform.position.z);

            title.text = (string)arr[1];
            desc.text = (string)arr[2];
            this.autoHide = (bool)arr[3];

            RectTransform rt = bg.GetComponent<RectTransform> ();
            // The box grows with the text: a description 120 high makes the box 200 high.
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, desc.preferredHeight + 80);

            bg.gameObject.SetActive(autoHide);
        }

        void OnEvtHide(params object[] arr)
        {
            // autoHide is not changed here, so while it is false Update shows the box again on the
            // next frame.
            bg.gameObject.SetActive(false);
        }

        void Update()
        {
            if (autoHide)
            {
                return;
            }

            if (!bg.gameObject.activeSelf)
            {
                bg.gameObject.SetActive(true);
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                autoHide = true;
                bg.gameObject.SetActive(false);
            }
        }
    }
}
