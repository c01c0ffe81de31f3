using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The relief gift's draw window (ui_dole/dole_win), opened when an offer needs its draw: the
    /// gift bought (DoleData.buyGift) and the draw button, which asks for the draw once; its
    /// result (dole_win) shows what it won.
    /// </summary>
    public class DoleWin : WindowBase
    {
        private void OnEnable()
        {
            EventCenter.Listen("dole_win", OnEvtWin);
            MsgDoleUpdate.Gift gift = DoleData.inst.buyGift;
            Config.ProductConf product = gift != null ? Config.GetProduct(gift.prodId) : null;
            transform.Find("gift").GetComponent<Text>().text = product != null ? product.displayName : "";
        }

        private void OnDisable()
        {
            EventCenter.Ignore("dole_win", OnEvtWin);
        }

        public void OnBtnDraw()
        {
            transform.Find("btn_draw").gameObject.SetActive(false);
            NetSender.SendFishMsg("game", "discount_gift_lottery");
        }

        private void OnEvtWin(params object[] arr)
        {
            MsgDoleLottery win = DoleData.inst.win;
            if (win.code == 0)
            {
                GameReward.Inst.ShowReward(win.rewards);
            }
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }
    }
}
