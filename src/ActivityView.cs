using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The activity window: a tab for each running activity (Activity.inst.infos, asked of the
    /// server when there is none yet), opening on Activity.inst.showTab or, when that does not
    /// run, on the first. A tab loads its activity's page under anchor/page, hands it the server's
    /// data (Init) and becomes showTab, which a Lua page reads. Opening the window again replaces
    /// the open one. visible says whether it is shown, so the touch effect also plays over it
    /// during a game.
    /// </summary>
    public class ActivityView : WindowBase
    {
        public static bool visible;
        private static ActivityView current;

        private Activity.ActivityInfo shown;
        private GameObject page;

        private void OnEnable()
        {
            if (current != null && current != this)
            {
                Destroy(current.gameObject);
            }
            current = this;
            visible = true;
            EventCenter.Listen("evt_update_activity", OnEvtUpdateActivity);
        }

        private void OnDisable()
        {
            if (current == this)
            {
                visible = false;
            }
            EventCenter.Ignore("evt_update_activity", OnEvtUpdateActivity);
        }

        private void Start()
        {
            if (Activity.inst.infos.Count == 0)
            {
                NetSender.UpdateNotify();
            }
            OnEvtUpdateActivity();
        }

        private void OnEvtUpdateActivity(params object[] arr)
        {
            UIScrollView tabs = anchor.transform.Find("tabs").GetComponent<UIScrollView>();
            tabs.Clear();
            for (int i = 0; i < Activity.inst.infos.Count; i++)
            {
                Activity.ActivityInfo info = Activity.inst.infos[i];
                GameObject tab = tabs.Copy(i);
                tab.transform.Find("name").GetComponent<Text>().text = info.name;
                tab.transform.Find("new").gameObject.SetActive(info.isNew);
                Button button = tab.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => ShowTab(info));
            }
            Activity.ActivityInfo open = Activity.inst.GetInfo(Activity.inst.showTab);
            if (open == null && Activity.inst.infos.Count > 0)
            {
                open = Activity.inst.infos[0];
            }
            if (open != null && open != shown)
            {
                ShowTab(open);
            }
        }

        private void ShowTab(Activity.ActivityInfo info)
        {
            shown = info;
            Activity.inst.showTab = info.id;
            if (page != null)
            {
                Destroy(page);
            }
            page = Asset.LoadPrefab(anchor.transform.Find("page"), info.bundle, info.prefab);
            if (page != null)
            {
                page.SendMessage("Init", info.data, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
