/*
 * Lobby button for the magic box activity: a click requests activity info; when the reward list
 * arrives it syncs the "activity" resource group, then opens the popup and initializes it. A
 * refresh event re-requests info, and the finish event hides the button.
 */
using UnityEngine;

using Newtonsoft.Json.Linq;

namespace Fish
{
    public class MagicBoxButton : MonoBehaviour
    {
        private void OnEnable()
        {
            EventCenter.Listen("MAGIC_REWARDS_LIST", OnReceiveRewardListInfo);
            EventCenter.Listen("MAGIC_UI_REFRESH", UpdateMagicBaseInfo);
            EventCenter.Listen("MAGIC_FINISH", FinishActivityCloseBtn);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("MAGIC_REWARDS_LIST", OnReceiveRewardListInfo);
            EventCenter.Ignore("MAGIC_UI_REFRESH", UpdateMagicBaseInfo);
            EventCenter.Ignore("MAGIC_FINISH", FinishActivityCloseBtn);

        }


        private void UpdateMagicBaseInfo(params object[] arr)
        {
            NetSender.RequestMagicInfo();
        }


        private void OnReceiveRewardListInfo(params object[] arr)
        {
            // The popup opens only after the resource group syncs successfully; a failed sync does
            // nothing.
            Res.SyncGroups(p =>
            {
            }, (bool success) =>
            {
                if (success)
                {
                    GameObject go = Popup.Show("ui_activity_magic_box", "activity_magicbox");
                    // Unity's null check, so a missing popup is skipped.
                    if (go)
                    {
                        ActivityMagicBox activityMagicBoxUI = go.GetComponent<ActivityMagicBox>();

                        activityMagicBoxUI.InitMagic();
                    }
                }
            }, "activity");

        }


        private void FinishActivityCloseBtn(params object[] arr)
        {
            // 关闭按钮
            gameObject.SetActive(false);
        }

        public void OnBtnClick()
        {
            NetSender.RequestMagicInfo();

            EventCenter.Trigger("MAGIC_CLICK_OPEN");
        }

        
    }
}
