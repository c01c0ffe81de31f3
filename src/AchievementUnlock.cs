/*
 * Manages up to two achievement unlock pop-ups in fixed slots, counting the open ones in
 * unlockTipCount. A show message is ignored while any pop-up listed by Popup.inst is open or both
 * slots are busy. Otherwise it plays a sound and fills a slot. Each AchievementUnlockItem reports
 * its slot on "hide_achievement_unlock", which decrements the count.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Fish
{
    public class AchievementUnlock : MonoBehaviour
    {
        public Image mask;
        int unlockTipCount;
        bool unlock1Shown;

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
            if (Popup.inst.GetListViewCount() > 0)
            {
                return;
            }

            MsgAchievementUnlock msg = (MsgAchievementUnlock)arr[0];
            // With both pop-ups open the message is dropped.
            if (unlockTipCount >= 2)
            {
                return;
            }
            unlockTipCount += 1;
            // The message goes to whichever slot is free: slot 1 unless it is still shown.
            if (!unlock1Shown)
            {
                // The single sound plays only when no other pop-up is open. For example, with slot
                // 2 still open, refilling slot 1 raises the count to 2 and plays the multi sound.
                Audio.PlayEffect(unlockTipCount == 1 ? "get_achievement_single" : "get_achievement_multi", false);
                unlock1Shown = true;
                unlock1.ShowUnlockView(1, msg);
            }
            else
            {
                Audio.PlayEffect("get_achievement_multi", false);
                unlock2.ShowUnlockView(2, msg);
            }
        }

        /// <summary>
        /// Frees the closed slot; the last one closing hides the mask.
        /// </summary>
        void OnEvtHideAchievementUnlock(params object[] arr)
        {
            if ((int)arr[0] == 1)
            {
                unlock1Shown = false;
            }
            // Any slot number decrements the count; slot 2 has no shown flag to clear.
            unlockTipCount -= 1;
            if (unlockTipCount == 0)
            {
                mask.gameObject.SetActive(false);
            }
        }

    }
}
