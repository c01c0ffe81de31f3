using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The relief gift window (ui_dole/dole_main): the gifts of the last offer (DoleData), each
    /// with its product's name and price, refreshed by dole_update; buying one orders its
    /// product. Closing it lets the lobby show its next pending notice.
    /// </summary>
    public class DoleMain : WindowBase
    {
        private void OnEnable()
        {
            EventCenter.Listen("dole_update", OnEvtUpdate);
            OnEvtUpdate();
        }

        private void OnDisable()
        {
            EventCenter.Ignore("dole_update", OnEvtUpdate);
        }

        private void OnEvtUpdate(params object[] arr)
        {
            MsgDoleUpdate info = DoleData.inst.info;
            ShowGift("gift1", info != null ? info.gift1 : null);
            ShowGift("gift2", info != null ? info.gift2 : null);
        }

        private void ShowGift(string name, MsgDoleUpdate.Gift gift)
        {
            Transform part = transform.Find(name);
            Config.ProductConf product = gift != null ? Config.GetProduct(gift.prodId) : null;
            part.gameObject.SetActive(product != null);
            if (product != null)
            {
                part.Find("name").GetComponent<Text>().text = product.displayName;
                part.Find("price").GetComponent<Text>().text = product.price.ToString();
            }
        }

        /// <summary>Buys gift 1 or 2 of the offer.</summary>
        public void OnBtnBuy(int index)
        {
            MsgDoleUpdate info = DoleData.inst.info;
            MsgDoleUpdate.Gift gift = info == null ? null : index == 1 ? info.gift1 : info.gift2;
            if (gift != null)
            {
                NetSender.OrderTransaction(gift.prodId);
            }
        }

        public void OnBtnClose()
        {
            CloseWindow();
            LobbyPopNotice.inst.ShowNotice();
        }
    }
}
