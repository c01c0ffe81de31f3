using UnityEngine;
using UnityEngine.UI;
namespace Fish
{
    /// <summary>
    /// Shows up to two stacked unlock pop-ups; unlockTipCount tracks how many are open.
    /// </summary>
    public class AchievementUnlock : MonoBehaviour
    {
        public Image mask;
        int unlockTipCount;

        public AchievementUnlockItem unlock1;
        public AchievementUnlockItem unlock2;

        void OnEnable()
        {
            EventCenter.Listen("show_achievement_unlock", OnEvtShowAchievementUnlock);
            EventCenter.Listen("hide_achievement_unlock", OnEvtHideAchievementUnlock);
        }

        void OnDisable()
        {
            EventCenter.Ignore("show_achievement_unlock", OnEvtShowAchievementUnlock);
            EventCenter.Ignore("hide_achievement_unlock", OnEvtHideAchievementUnlock);
        }

        void OnEvtShowAchievementUnlock(params object[] arr)
        {
            // No unlock pop-up while any popup list view is open; that message is dropped, not
            // queued.
            if (Popup.inst.GetListViewCount() > 0)
            {
                return;
            }

            MsgAchievementUnlock msg = (MsgAchievementUnlock)arr[0];
            // Counter above 2 drops the message; at exactly 2 it rises to 3 and nothing is shown.
            if (unlockTipCount > 2)
            {
                return;
            }
            unlockTipCount += 1;
            if (unlockTipCount == 1)
            {
                Audio.PlayEffect("get_achievement_single", false);
                unlock1.ShowUnlockView(unlockTipCount, msg);
            }
            else if (unlockTipCount == 2)
            {
                Audio.PlayEffect("get_achievement_multi", false);
                unlock2.ShowUnlockView(unlockTipCount, msg);
            }
        }

        /// <summary>
        /// Index 2 closing resets the whole stack and hides the mask; any other index just
        /// decrements.
        /// </summary>
        void OnEvtHideAchievementUnlock(params object[] arr)
        {
            if ((int)arr[0] == 2)
            {
                unlockTipCount = 0;
                mask.gameObject.SetActive(false);
                return;
            }
            unlockTipCount -= 1;
        }

    }
}
