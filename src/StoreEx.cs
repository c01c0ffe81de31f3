/*
 * Runs a two-step purchase. When coupons are short it orders a coupon pack and remembers that pack
 * and the target product. When delivery of that same pack is reported, it orders the target. Only
 * one pending pair is held, so a later Buy replaces an earlier one.
 */
namespace Fish
{
    public class StoreEx
    {
        private string currCouponProdId = null;
        private string currTargetProdId = null;
        public static StoreEx inst = new StoreEx();

        public void Reset()
        {
            this.currCouponProdId = null;
            this.currTargetProdId = null;
        }

        public void Buy(string targetProdId, string targetProdCount, string targetProdName, int needCoupon)
        {
            // An inner id of 0 or an unknown conch product ends the purchase with no message.
            int innerId = Config.GetInnerId(needCoupon);
            if (innerId != 0)
            {
                string prodId = Store.inst.GetConchProdId(innerId);
                if (prodId != null)
                {
                    // Inner id 10808 orders at once with no prompt; other packs set the pending
                    // pair only inside the confirm callback, so declining the dialog leaves no
                    // state.
                    if (innerId == 10808)
                    {
                        NetSender.OrderTransaction(prodId);
                        this.currCouponProdId = prodId;
                        this.currTargetProdId = targetProdId;
                    }
                    else
                    {
                        string content = $"点券不足,是否充值{needCoupon}点券\n充值成功后将自动购买\n{targetProdCount}{targetProdName}";
                        MessageBox.Inst.Show(delegate {
                            NetSender.OrderTransaction(prodId);
                            this.currCouponProdId = prodId;
                            this.currTargetProdId = targetProdId;
                        }, null, content);
                    }
                }
            }
        }

        /// <summary>
        /// A delivery for any other pack is ignored; a match orders the target and clears the pair
        /// so it fires once.
        /// </summary>
        public void OnDelivery(string couponProdId)
        {
            if (couponProdId == this.currCouponProdId)
            {
                NetSender.OrderTransaction(this.currTargetProdId);
                this.currCouponProdId = null;
                this.currTargetProdId = null;
            }
        }
    }
}
