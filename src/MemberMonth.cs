/*
 * Month-card window. On start it shows buy or renew text and the remaining days, and sets the
 * Animator's isMember flag. Buying either goes through StoreEx or asks to spend coupons and then
 * sends an order transaction. While enabled it listens for a purchase event, which closes the
 * window, and for a gold-addition event, which shows a percentage badge. On each enable it also
 * requests privilege ratio info from the server.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Fish
{
    public class MemberMonth : WindowBase
    {
        public GameObject artifactAddition;
        public Text btnText;
        public TextMeshProUGUI textDes;
        public Animator ani;
        public GameObject obj1;
        public GameObject obj2;

        string memberStr = "TY28_TEXMEMBER30";

        private void Start()
        {
            // Non-members get purchase text and keep the default description. Members see their
            // remaining day count from Me.monthMemRemainDays.
            if (!Me.isMonthMember)
            {
                btnText.text = "马上购买";
                ani.SetBool("isMember", false);
            }
            else
            {
                textDes.text = string.Format("<color=white>贵族月卡剩余</color><color=#FBEE17FF>{0}</color><color=white>天</color>", Me.monthMemRemainDays);
                btnText.text = "续费";
                ani.SetBool("isMember", true);
            }
        }

        public void OnBtnBuy()
        {
            int couponPrice = 300;
            // Worked example: with 250 conch the balance is below 300, so the purchase goes
            // through StoreEx. With 300 or more, a confirmation box runs DoOrderTransaction only
            // if the player accepts.
            if (HandlerPlayerProperty.inst.conch < couponPrice)
            {
                StoreEx.inst.Buy(memberStr, "30", "天月卡", couponPrice);
            }
            else
            {
                MessageBox.Inst.Show(DoOrderTransaction, null, "您确定消耗"+couponPrice+"点券兑换月卡礼包吗");
            }
        }
        
        void DoOrderTransaction()
        {
            NetSender.OrderTransaction(memberStr);
        }

        void OnEnable()
        {
            EventCenter.Listen("noble_gift_buy", OnEvtMemberBuy);
            EventCenter.Listen("buy_gold_addition", OnEvtBuyGoldAddition);
            NetSender.SendFishMsg("game", "get_privilege_add_ratio_info");
        }

        void OnDisable()
        {
            EventCenter.Ignore("noble_gift_buy", OnEvtMemberBuy);
            EventCenter.Ignore("buy_gold_addition", OnEvtBuyGoldAddition);
        }

        void OnEvtMemberBuy(params object[] arr)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }

        void OnEvtBuyGoldAddition(object[] arr)
        {
            // arr[0] must be a boxed int or the cast throws. Zero or a negative value leaves the
            // badge in whatever state it was already in.
            int percent = (int)arr[0];
            if (percent > 0)
            {
                artifactAddition.SetActive(true);
                artifactAddition.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = percent + "%";
            }
        }
    }
}
