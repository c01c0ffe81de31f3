/*
 * Hosts the achievement UI and routes its events. It adds the unlock pop-up manager while a game
 * is running, opens or refreshes the main achievement popup, destroys that popup on request, and
 * spawns the intro animation. The main popup is kept in view, so later show events refresh it
 * instead of creating another.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Fish
{
    public class AchievementView : MonoBehaviour
    {
        AchievementMain view;

        void Start()
        {
            if (Game.playing)
            {
                Asset.LoadPrefab<AchievementUnlock>(transform, "ui_achievement", "achievement_unlock_view");
            }
        }

        void OnEnable()
        {
            EventCenter.Listen("show_achievement_main", OnEvtShowMain);
            EventCenter.Listen("hide_achievement_main", OnEvtHideMain);
            EventCenter.Listen("show_achievement_open", OnEvtAchievementOpen);
            EventCenter.Listen("show_achievement_start", OnEvtShowAchievementStart);
        }

        void OnDisable()
        {
            EventCenter.Ignore("show_achievement_main", OnEvtShowMain);
            EventCenter.Ignore("hide_achievement_main", OnEvtHideMain);
            EventCenter.Ignore("show_achievement_open", OnEvtAchievementOpen);
            EventCenter.Ignore("show_achievement_start", OnEvtShowAchievementStart);
        }

        void OnEvtShowMain(params object[] arr)
        {
            if (view == null)
            {
                view = Popup.Show<AchievementMain>("ui_achievement", "achievement_main");
            }
            else
            {
                // The refresh depends on Achievement.inst.listType: SHOW_DETAIL reloads the
                // details, RECEIVE_REWARD returns to the main view, and any other value does
                // nothing.
                if (Achievement.inst.listType == (int)AchievementListType.SHOW_DETAIL)
                {
                    view.InitDetail();
                }else if (Achievement.inst.listType == (int)AchievementListType.RECEIVE_REWARD)
                {
                    view.ShowMainView();
                }
            }
        }

        void OnEvtHideMain(params object[] arr)
        {
            if (view != null)
            {
                GameObject.Destroy(view.gameObject);
                // Clearing the field makes the next show event create a new popup.
                view = null;
            }
        }

        void OnEvtShowAchievementStart(params object[] arr)
        {
            Asset.LoadPrefab<AchievementStart>(transform, "ui_achievement", "achievement_unlock");
        }

        /// <summary>
        /// The open and start events both load the same intro prefab, which destroys itself when
        /// its animation ends.
        /// </summary>
        void OnEvtAchievementOpen(params object[] arr)
        {
            Asset.LoadPrefab<AchievementStart>(transform, "ui_achievement", "achievement_unlock");
        }
    }
}
