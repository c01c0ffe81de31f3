/*
 * Window for getting torpedoes: shows VIP rewards and drops, claims the free batch, and buys a
 * chosen count with conch at 60 per torpedo. Buying first checks the balance, then asks for
 * confirmation, then sends the request; the "get_fire_result" event shows success and closes the
 * window. Counts go from 1 to 999 and wrap at both ends.
 */
using System;
using UEObject = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkGetTorpedo : WindowBase
    {
        public Text vipLevel;
        public Text getCount;
        public Text buyCount;
        public Text couponCount;
        public GameObject txtNoTorpedo;      // 已领取不可领取文本
        public GameObject btnGet;           // 领取按钮
        public Text[] gets;
        public Text[] drops;

        /// <summary>
        /// Torpedoes to buy, kept within 1 to 999; cost is this times 60, e.g. 10 costs 600.
        /// </summary>
        private int readyBuyCount = 10;

        void Start()
        {
            vipLevel.text = Me.vipLevel.ToString();
            getCount.text = ActivityHuntShark.inst.can_get_bfirecracker.ToString();
            // Same refresh the "update_new_year_data" event triggers.
            OnEvtHuntShark();
        }

        private void OnEnable()
        {
            EventCenter.Listen("update_new_year_data", OnEvtHuntShark);
            EventCenter.Listen("get_fire_result", OnEvtBuySuccess);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("update_new_year_data", OnEvtHuntShark);
            EventCenter.Ignore("get_fire_result", OnEvtBuySuccess);
        }

        private void OnEvtHuntShark(params object[] arr)
        {
            // Once claimed, the get button is hidden and the already-claimed text shown in its
            // place.
            txtNoTorpedo.SetActive(ActivityHuntShark.inst.isReceived);
            btnGet.SetActive(!ActivityHuntShark.inst.isReceived);

            int i = 0;
            // Values fill the labels in dictionary order, so gets and drops need at least as many
            // entries as their dictionaries.
            foreach (int val in ActivityHuntShark.inst.vipPrivilege.Values)
                gets[i++].text = val.ToString();
            i = 0;
            foreach (int val in ActivityHuntShark.inst.fishDrop.Values)
                drops[i++].text = val.ToString();
        }

        private void OnEvtBuySuccess(params object[] arr)
        {
            MessageBox.Inst.Show("飞弹购买成功！");
            CloseWindow();
        }

        public void OnBtnGet()
        {
            NetSender.SendFishMsg("game", "getFirecracker");
        }

        public void OnBtnFish()
        {
            Logic.EnterRoom();
        }

        public void OnBtnBuy()
        {
            // Short balance: e.g. 10 torpedoes needs 600 conch; with less, the dialog offers the
            // shop instead.
            if (HandlerPlayerProperty.inst.conch < readyBuyCount * 60)
            {
                string msg1 = string.Format("很抱歉，您的点券不足{0}未能成功购买，是否前往充值？", readyBuyCount * 60);
                MessageBox.Inst.Show(OpenShop, null, msg1);
                return;
            }
            string msg = string.Format("您确定消耗{0}点券购买飞弹吗？", readyBuyCount * 60);
            MessageBox.Inst.Show(Buy, null, msg);
        }

        private void OpenShop()
        {
            Shop.ShowWindow("conch");

            /* BI 上报点击音速飞弹不足时购买点券钻石 */
            BI.Inst.ReportBi(120074);
        }

        public void OnBtnSub()
        {
            // Below 1 wraps to 999.
            readyBuyCount = readyBuyCount > 1 ? readyBuyCount - 1 : 999;
            buyCount.text = readyBuyCount.ToString();
            couponCount.text = (readyBuyCount * 60).ToString();
        }

        public void OnBtnAdd()
        {
            // Above 999 wraps to 1.
            readyBuyCount = readyBuyCount < 999 ? readyBuyCount + 1 : 1;
            buyCount.text = readyBuyCount.ToString();
            couponCount.text = (readyBuyCount * 60).ToString();
        }

        private void Buy()
        {
            // Sends the count chosen at confirm time; the result arrives through
            // "get_fire_result".
            NetSender.SendFishMsg("game", "buyFirecrackerByConch", "buyCount", readyBuyCount);
        }
    }
}
