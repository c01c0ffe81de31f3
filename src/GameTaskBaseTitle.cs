/*
 * Lets a task title object destroy itself when a title-close event names it; whoever owns it must
 * call ListenEvent and IgnoreEvent to subscribe and unsubscribe.
 */
using UnityEngine;

namespace Fish
{
    public class GameTaskBaseTitle : MonoBehaviour
    {
        public void ListenEvent() {
            EventCenter.Listen(GameTaskConst.EVT_TASK_TITLE_CLOSE, OnCloseTaskTitle);
        }

        public void IgnoreEvent() {
            EventCenter.Ignore(GameTaskConst.EVT_TASK_TITLE_CLOSE, OnCloseTaskTitle);
        }

        void OnCloseTaskTitle(object[] arr) {
            if (arr.Length == 0)
                return;
            string strName = (string)arr[0];
            // The substring match lets "pig_title" close an object named "pig_title(Clone)".
            if (strName == gameObject.name || gameObject.name.Contains(strName))
                GameObject.Destroy(gameObject);
        }
    }
}
