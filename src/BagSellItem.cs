using UnityEngine;
using TMPro;

namespace Fish
{
    /// <summary>
    /// The bag's sell dialog: the count to sell runs from 1 to the count owned (add past the top
    /// wraps to 1, subtract below 1 wraps to the top) and the chips it brings (count times the
    /// item's value) follow. OK sends the sale (answered by item_fish_recycle, whose chip gain
    /// Handler shows) and closes; cancel closes.
    /// </summary>
    public class BagSellItem : WindowBase
    {
        public TextMeshProUGUI _chipNum;
        public TextMeshProUGUI _sellNum;

        private int _srvItemId;
        private int _itemValue;
        private int maxSellCount;
        private int sellCount;

        public void SetData(int itemId)
        {
            Config.Item itemConfig = Config.GetItem(itemId);
            BagItemInfo info = Bag.inst.GetItemInfoById(itemId);
            _srvItemId = itemConfig.serve_id;
            _itemValue = itemConfig.value;
            maxSellCount = info != null ? info.count : 0;
            sellCount = 1;
            ShowCount();
        }

        public void OnBtnOK()
        {
            NetSender.SendFishMsg("item_fish", "recycle", "itemId", _srvItemId, "count", sellCount);
            Destroy(gameObject);
        }

        public void OnBtnCancel()
        {
            Destroy(gameObject);
        }

        public void OnBtnAdd()
        {
            sellCount = sellCount < maxSellCount ? sellCount + 1 : 1;
            ShowCount();
        }

        public void OnBtnSub()
        {
            sellCount = sellCount > 1 ? sellCount - 1 : System.Math.Max(maxSellCount, 1);
            ShowCount();
        }

        private void ShowCount()
        {
            _sellNum.text = sellCount.ToString();
            _chipNum.text = ((long)sellCount * _itemValue).ToString();
        }
    }
}
