/*
 * Popup offered before the shop until the first-charge purchase has been made. The buy button
 * sends an order transaction with a fixed product id. While enabled, it listens for
 * penny_charge_success and answers with ChangeWeapon(100). Closing destroys the popup and, if
 * Shop.ShowWindow opened it through SetShopInfo, reopens the shop on the requested tab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class FirstCharge : WindowBase
    {
        public Animation ani;
        string pennyStr = "TY28TEXP000610102";
        string pennyStr2 = "TY28P000610102";

        public bool isShowShop = false;
        public string shopType;

        void Start()
        {
            ani.Play("charge");
            // Queued so the loop clip starts only after the intro clip has finished.
            ani.PlayQueued("charge_loop");
        }

        void OnEnable()
        {
            EventCenter.Listen("penny_charge_success", OnEvtChargeSuccess);
        }

        void OnDisable()
        {
            EventCenter.Ignore("penny_charge_success", OnEvtChargeSuccess);
        }

        public void OnBtnClose()
        {
            if(isShowShop)
            {
                // Passing false skips the first-charge check, so the shop opens instead of this
                // popup again.
                Shop.ShowWindow(shopType, false);
            }
            Object.Destroy(gameObject);
        }

        void OnEvtChargeSuccess(params object[] arr)
        {
            NetSender.ChangeWeapon(100);
        }

        public void OnBtnBuy()
        {
            DoOrderTransaction();
        }

        void DoOrderTransaction()
        {
            NetSender.OrderTransaction(pennyStr2);
        }
        
        public void SetShopInfo(bool isShow,string type)
        {
            isShowShop = isShow;
            shopType = type;
        }
    }
}
