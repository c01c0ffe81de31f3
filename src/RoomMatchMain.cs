/*
 * Routes room match events and calls to child widgets: the entry panel, the title timer, the score
 * badges, the tip object and the banner. Match end is forwarded to the title, and banner state 2
 * restarts the title timer at 60 seconds. Other effects come from the public Show methods, most of
 * which RoomMatchView calls after loading this prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fish
{
    public class RoomMatchMain : MonoBehaviour
    {
        public RoomMatchBeforeStart enter;
        public GameObject rank;
        public RoomMatchTitle title;
        public RoomMatchScore score;
        public GameObject tip;
        public RoomMatchBanner banner;

        void OnEnable()
        {
            // Subscriptions are paired with OnDisable, so an inactive panel gets no match events.
            EventCenter.Listen("room_match_end", OnEventShowEnd);
            EventCenter.Listen("rmatch_banner", OnEventShowBanner);
        }

        void OnDisable()
        {
            EventCenter.Ignore("room_match_end", OnEventShowEnd);
            EventCenter.Ignore("rmatch_banner", OnEventShowBanner);
        }

        private void OnEventShowBanner(params object[] arr)
        {
            // Expects the state as an int in arr[0]; a missing or differently typed argument
            // throws.
            int state = (int) arr[0];
            if (state == 2)
            {
                title.ResetTime();
            }
        }


        private void OnEventShowEnd(params object[] arr)
        {
            title.OnShowEnd();
        }


        public void ShowEnterPanel(params object[] arr)
        {
            enter.gameObject.SetActive(true);
            enter.SetPanelData();
        }

        public void ShowTitle()
        {
            title.gameObject.SetActive(true);
            title.SetRoomMatchTitleData();
        }

        public void ShowEnterTip()
        {
            tip.gameObject.SetActive(true);
        }

        public void ShowScore()
        {
            score.SetScore();
        }

        public void ShowBanner(int idx)
        {
            // -1 is mapped to banner 0; in both paths the banner content is set before the object
            // is activated.
            if (idx == -1)
            {
                banner.ShowBanner(0);
                banner.gameObject.SetActive(true);
                return;
            }

            banner.ShowBanner(idx);
            banner.gameObject.SetActive(true);
        }
    }
}
