/*
 * Turns room match events into UI. It lazily loads one RoomMatchMain prefab under this transform
 * when a stage needs it, then calls the matching Show method. Data-ready, ready, start and banner
 * events can each create the panel, so whichever arrives first loads it. Match end opens a result
 * popup, schedules the panel's destruction and clears the reference, so a later event loads a
 * fresh panel. Countdown events load a separate count_down prefab each time.
 */
using UnityEngine;

namespace Fish
{
    public class RoomMatchView : MonoBehaviour
    {
        private RoomMatchMain roomMatchMain;
        private bool isInit;

        void OnEnable()
        {
            EventCenter.Listen("show_rmatch_data_ready", OnEventDataReady);
            EventCenter.Listen("rmatch_banner", OnEventShowBanner);
            EventCenter.Listen("show_rmatch_ready", OnEventShowReady);
            EventCenter.Listen("room_match_start", OnEventRmatchStart);
            EventCenter.Listen("room_match_end", OnEventShowEnd);
            EventCenter.Listen("rmatch_count_down", OnEvtShowCountDown);
        }

        void OnDisable()
        {
            // Disabling also drops every subscription, so events raised while this view is
            // inactive are lost.
            isInit = false;
            EventCenter.Ignore("show_rmatch_data_ready", OnEventDataReady);
            EventCenter.Ignore("rmatch_banner", OnEventShowBanner);
            EventCenter.Ignore("show_rmatch_ready", OnEventShowReady);
            EventCenter.Ignore("room_match_start", OnEventRmatchStart);
            EventCenter.Ignore("room_match_end", OnEventShowEnd);
            EventCenter.Ignore("rmatch_count_down", OnEvtShowCountDown);
        }

        void OnEvtShowCountDown(params object[] arr)
        {
            int seconds = (int)arr[0];
            // A new instance is loaded for each event; this class neither reuses nor destroys it.
            var countdown = Asset.LoadPrefab<RoomMatchCount>(transform, "ui_room_match", "count_down");
            countdown.ShowCountDown(seconds);
        }

        private void OnEventShowReady(params object[] arr)
        {
            if (roomMatchMain == null)
            {
                // Each handler repeats this null check, so one panel is created and shared until
                // match end clears the field.
                roomMatchMain = Asset.LoadPrefab<RoomMatchMain>(transform, "ui_room_match", "room_match");
            }
            roomMatchMain.ShowEnterPanel();
        }


        private void OnEventRmatchStart(params object[] arr)
        {
            int idx = (int) arr[0];
            if (roomMatchMain == null)
            {
                roomMatchMain = Asset.LoadPrefab<RoomMatchMain>(transform, "ui_room_match", "room_match");
            }
            roomMatchMain.ShowTitle();
        }

        private void OnEventShowEnd(params object[] arr)
        {
            // Expects score, rank and self rank as ints and the reward name as a string, in that
            // order.
            int score = (int) arr[0];
            int rank = (int) arr[1];
            int selfRank = (int) arr[2];
            string rewardName = (string) arr[3];

            RoomMatchEnd matchEnd = Popup.Show<RoomMatchEnd>("ui_room_match", "room_match_end");
            if (matchEnd != null)
            {
                matchEnd.SetData(score, rank, selfRank, rewardName);
            }

            if (roomMatchMain != null)
            {
                // The 10-second delay outlasts the title's 4-second hide after match end; the
                // field is cleared at once either way.
                Destroy(roomMatchMain.gameObject, 10);
            }
            roomMatchMain = null;
        }

        private void OnEventShowBanner(params object[] arr)
        {
            int state = (int) arr[0];
            if (roomMatchMain == null)
            {
                roomMatchMain = Asset.LoadPrefab<RoomMatchMain>(transform, "ui_room_match", "room_match");
            }
            // Passes the banner state straight through; -1 shows banner 0.
            roomMatchMain.ShowBanner(state);
        }

        /// <summary>
        /// matchState -1 or being already in the match shows the entry tip, on the main panel
        /// already shown if there is one.
        /// </summary>
        private void OnEventDataReady(params object[] arr)
        {
            //未开始转入已开始
            if (RoomMatch.inst.matchState == -1 || RoomMatch.inst._isInRoomMatch)
            {
                if (roomMatchMain == null)
                {
                    roomMatchMain = Asset.LoadPrefab<RoomMatchMain>(transform, "ui_room_match", "room_match");
                }
                roomMatchMain.ShowEnterTip();
            }

            // The checks are independent, so a player already in the match gets the tip from the
            // block above and the title here.
            if (RoomMatch.inst._isInRoomMatch) //已进入并且已开始
            {
                if (roomMatchMain == null)
                {
                    roomMatchMain = Asset.LoadPrefab<RoomMatchMain>(transform, "ui_room_match", "room_match");
                }
                roomMatchMain.ShowTitle();
            }

            //未开始
            if (RoomMatch.inst.matchState == 0)
            {
                // matchState 0 with _isInRoomMatch false shows only the enter panel; if both hold,
                // the tip, title and enter panel all show.
                if (roomMatchMain == null)
                {
                    roomMatchMain = Asset.LoadPrefab<RoomMatchMain>(transform, "ui_room_match", "room_match");
                }
                roomMatchMain.ShowEnterPanel();
            }
        }
    }
}
