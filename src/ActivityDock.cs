/*
 * Drives the activity entry button. On start it syncs the "activity" resource group, shows
 * progress in loading, and retries every two seconds after a failure. A click during the sync only
 * shows the spinner and is remembered, so the activity popup opens once the sync succeeds. After
 * that first success it syncs the lobby, game2, game3 and game4 groups one after another.
 * isDestroyed guards against callbacks that arrive after this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Fish
{
    public class ActivityDock : MonoBehaviour
    {
        public GameObject circle;
        public Image loading;
        public GameRedDot noticeActivity;
        private bool syncing;
        private bool entering;
        private bool isDestroyed;

        private void Start()
        {
            syncing = true;
            // The first attempt uses a zero delay; retries pass 2.
            StartCoroutine(SyncActivityResource(0));
            noticeActivity.SetDotName("activity_fish");
        }

        void OnDestroy()
        {
            isDestroyed = true;
        }

        private void OnProgress(float percent)
        {
            if(isDestroyed)
            {
                return;
            }
            loading.fillAmount = percent;
        }

        private void OnFinish(bool success)
        {
            if(isDestroyed)
            {
                return;
            }
            loading.fillAmount = 1.0f;
            if (success)
            {
                OnSyncSuccess();
            }
            else
            {
                // Failures retry without limit, each after two seconds.
                StartCoroutine(SyncActivityResource(2));
            }
        }

        IEnumerator SyncActivityResource(int seconds)
        {
            yield return new WaitForSeconds(seconds);
            Res.SyncGroups(OnProgress, OnFinish, "activity");
        }

        private void OnSyncSuccess()
        {
            Debug.LogWarning("sync activity success");
            if (isDestroyed)
            {
                return;
            }
            // From here on, clicks open the popup directly instead of being remembered.
            syncing = false;
            circle.SetActive(false);
            if (entering)
            {
                entering = false;
                // This deferred open does not set Activity.inst.showTab or make the notify and
                // report calls that OnBtnClick makes.
                Popup.Show("ui_activity", "activity");
            }
            // Each group starts only after the previous one succeeds. Any failure ends the chain
            // with no retry, and progress is ignored.
            Res.SyncGroups((percent) =>
            {
            }, (success) =>
            {
                if (success)
                {
                    Res.SyncGroups((percent) =>
                    {
                    }, (success2) =>
                    {
                        if (success2)
                        {
                            Debug.LogWarning("sync game2 success");
                            Res.SyncGroups((percent) =>
                            {
                            }, (success3) =>
                            {
                                if (success3)
                                {
                                    Debug.LogWarning("sync game3 success");
                                    Res.SyncGroups((percent) =>
                                   {
                                   }, (success4) =>
                                   {
                                       if (success4)
                                       {
                                           Debug.LogWarning("sync game4 success");
                                       }
                                   }, "game4");
                                }
                            }, "game3");
                        }
                    }, "game2");
                }
            }, "lobby");
        }

        public void OnBtnClick()
        {
            if (syncing)
            {
                entering = true;
                circle.SetActive(true);
                return;
            }

            if (Game.playing)
            {
                if (Game.players.me.maxWeapon.multiple >= 300)
                {
                    // In a game, the tab depends on the player's highest weapon multiple: 300 or
                    // more picks the first name, 299 or less picks the second.
                    Activity.inst.showTab = "开运福利";
                }
                else
                {
                    Activity.inst.showTab = "每日任务";
                }
            }
            else
            {
                Activity.inst.showTab = "";
            }

            Popup.Show("ui_activity", "activity");
            NetSender.UpdateNotify();

            BI.Inst.ReportBi(120092);
        }
    }
}
