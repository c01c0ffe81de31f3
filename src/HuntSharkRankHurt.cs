/*
 * Damage ranking tab: requests the single-damage rank on start and, on
 * "activity_cnysingdamagerank", fills date, best damage and rank, and rebuilds up to six rows.
 */
using System;
using UEObject = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkRankHurt : MonoBehaviour
    {
        public Text month;
        public Text day;
        public Text maxHurt;
        public Text rank;
        public UIScrollView scrooView;

        void Start()
        {
            NetSender.SendFishMsg("game", "getCNYSingleDamageRank");
        }

        private void OnEnable()
        {
            EventCenter.Listen("activity_cnysingdamagerank", OnEvtHurtRank);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("activity_cnysingdamagerank", OnEvtHurtRank);
        }

        public void OnBtnYesterday()
        {
            // Opens yesterday's ranking popup.
            Popup.Show("ui_activity_hunt_shark", "yesterday");
        }

        private void OnEvtHurtRank(params object[] arr)
        {
            month.text = ActivityHuntShark.inst.month.ToString();
            day.text = ActivityHuntShark.inst.day.ToString();
            maxHurt.text = ActivityHuntShark.inst.maxHurt.ToString();
            rank.text = ActivityHuntShark.inst.rank.ToString();

            scrooView.Clear();
            // The list is cleared and refilled with at most six entries.
            for (int i = 0, length = ActivityHuntShark.inst.hurtItems.Count; i < length && i < 6; i++)
            {
                scrooView.Copy(i).GetComponent<HuntSharkRankHurtItem>().Init(ActivityHuntShark.inst.hurtItems[i]);
            }
        }
    }
}
