using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The task titles of a game room (prize matches, the golden pig): SceneGame adds it to the
    /// view root when the scene starts. EVT_TASK_TITLE_SHOW (bundle, name) shows that title once,
    /// EVT_TASK_TITLE_HIDE (bundle, name) takes it away, as the pig's end (pig_hide_title) does
    /// with the pig's title.
    /// </summary>
    public class GameTaskManagerView : MonoBehaviour
    {
        private void OnEnable()
        {
            EventCenter.Listen(GameTaskConst.EVT_TASK_TITLE_SHOW, OnEvtShow);
            EventCenter.Listen(GameTaskConst.EVT_TASK_TITLE_HIDE, OnEvtHide);
            EventCenter.Listen("pig_hide_title", OnEvtHidePig);
        }

        private void OnDisable()
        {
            EventCenter.Ignore(GameTaskConst.EVT_TASK_TITLE_SHOW, OnEvtShow);
            EventCenter.Ignore(GameTaskConst.EVT_TASK_TITLE_HIDE, OnEvtHide);
            EventCenter.Ignore("pig_hide_title", OnEvtHidePig);
        }

        private void OnEvtShow(params object[] arr)
        {
            string name = (string)arr[1];
            if (transform.Find(name) == null)
            {
                Asset.LoadPrefab(transform, (string)arr[0], name).name = name;
            }
        }

        private void OnEvtHide(params object[] arr)
        {
            Hide((string)arr[1]);
        }

        private void OnEvtHidePig(params object[] arr)
        {
            Hide(GameTaskConst.TITLE_NAME_GOLD_PIG);
        }

        private void Hide(string name)
        {
            Transform title = transform.Find(name);
            if (title != null)
            {
                Destroy(title.gameObject);
            }
        }
    }
}
