/*
 * Shows the remaining month-card days. Receiving sends the reward request, closes the window, then
 * calls the lobby notice display.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using TMPro;

namespace Fish
{
    public class MemberMonthReward : WindowBase
    {
        public TextMeshProUGUI textDes;

        void Start()
        {
            textDes.text = string.Format("<color=#156ACAFF>贵族月卡剩余</color><color=#EC7087FF>{0}</color><color=#156ACAFF>天</color>", Me.monthMemRemainDays);
        }

        public void OnBtnReceive()
        {
            NetSender.GetMemberReward();
            UnityEngine.Object.Destroy(this.gameObject);
            LobbyPopNotice.inst.ShowNotice();
        }
    }
}
