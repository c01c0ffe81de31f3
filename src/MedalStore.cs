using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The medal exchange shop: its products from game_prod_list, and the order and delivery
    /// replies for them, which it handles itself (the other products go to Store).
    /// </summary>
    public class MedalStore
    {
        public static readonly MedalStore inst = new MedalStore();

        public List<MsgStoreConfigFishUpdate.StoreMedal> medalShopList = new List<MsgStoreConfigFishUpdate.StoreMedal>();

        public void SetMedalShopData(List<MsgStoreConfigFishUpdate.StoreMedal> items)
        {
            medalShopList = items;
        }

        /// <summary>An order opened for a medal product is paid in medals at once; a refusal shows the server's text for its code.</summary>
        public void DealOrderTransaction(MsgStoreFishOrderTransaction result)
        {
            if (!IsMedalProduct(result.prodId))
            {
                return;
            }
            if (result.code == 0)
            {
                NetSender.StoreFishBuy(result.prodId, result.orderId);
            }
            else if (result.errorInfo != null && result.errorInfo.TryGetValue(result.code, out string tip))
            {
                MessageBox.Inst.Show(tip);
            }
        }

        /// <summary>
        /// True when the delivery is a medal exchange, which is then done here: success is told
        /// and raises medal_store_exchange, failure is told.
        /// </summary>
        public bool DealStoreHuanqu(MsgStoreFishBuy result)
        {
            if (!IsMedalProduct(result.prodId))
            {
                return false;
            }
            if (result.code == 0)
            {
                MessageBox.Inst.Show("兑换成功!");
                EventCenter.Trigger("medal_store_exchange", result.prodId);
            }
            else
            {
                MessageBox.Inst.Show("兑换失败");
            }
            return true;
        }

        private bool IsMedalProduct(string prodId)
        {
            return medalShopList.Exists(item => item.id == prodId);
        }
    }
}
