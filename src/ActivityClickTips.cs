/*
 * Shows or hides a shared tip panel in response to the "activity_tips_show" and
 * "activity_tips_hide" events, which it listens to only while enabled. A show request is handled
 * one frame-end later and can toggle: a second show carrying the same name hides the panel
 * instead. Each request also decides whether the panel closes on the next mouse press or on the
 * hide event.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fish
{
    public class ActivityClickTips : MonoBehaviour
    {
        public GameObject view;
        public Text title;
        public Text desc;
        /// <summary>
        /// When true, the hide event is ignored and any left mouse press hides the panel instead.
        /// </summary>
        private bool isClickClose = false;

        private void OnEnable()
        {
            EventCenter.Listen("activity_tips_show", OnEvtShow);
            EventCenter.Listen("activity_tips_hide", OnEvtHide);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("activity_tips_show", OnEvtShow);
            EventCenter.Ignore("activity_tips_hide", OnEvtHide);
        }

        private void OnEvtShow(params object[] arr)
        {
            // Deferring to end of frame lets the show run after every Update in that frame, so the
            // mouse-down check in Update cannot hide a panel that the same click just opened.
            StartCoroutine(DelayExe(arr));
        }

        private void OnEvtHide(params object[] arr)
        {
            if (isClickClose)
            {
                return;
            }
            
            view.SetActive(false);
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (isClickClose)
                {
                    view.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Name sent with the last show request; "-1" after a toggle-close, so a third press on the
        /// same name shows the tip again.
        /// </summary>
        private string lastClickObjName = "";
        /// <summary>
        /// Argument layout: [0] Vector3 position, [1] title, [2] desc, [3] optional bool
        /// close-on-click, [4] optional name used for toggling, [5] optional bool keep-z. For
        /// example, name "A" shows (last becomes "A"), "A" again hides (last becomes "-1"), and "A"
        /// a third time shows.
        /// </summary>
        private IEnumerator DelayExe(params object[] arr)
        {
            yield return new WaitForEndOfFrame();

            // 传入点击的名称,及最后点击的名称相同的话则关闭
            if(arr.Length >= 5 && string.Equals( (string)arr[4] , lastClickObjName))
            {
                view.SetActive(false);
                lastClickObjName = "-1";
            }
            else
            {
                view.SetActive(true);
                
                // 更改传入的名称
                lastClickObjName = arr.Length >= 5 ? (string)arr[4] : "";

                // 如果第6个参数为true,特殊处理x,y偏移
                if(arr.Length >= 6 && (bool)arr[5])
                {
                    Vector3 pos = (Vector3) arr[0];
                    // The z value comes from this component's own transform, not from the panel or
                    // the argument.
                    view.transform.position = new Vector3(pos.x,pos.y,transform.position.z);
                }
                else
                {
                    view.transform.position = (Vector3)arr[0];
                }

               
                title.text = (string)arr[1];
                desc.text = (string)arr[2];

                if (arr.Length >= 4)
                {
                    // Fewer than four arguments means the panel waits for the hide event.
                    isClickClose = (bool) arr[3];
                }
                else
                {
                    isClickClose = false;
                }
            }
        }

    }
}
