using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The medal exchange shop window: a row per product of MedalStore (its name and its price in
    /// medals, from the product table), whose exchange button opens an order for it; MedalStore
    /// pays it in medals and tells the outcome. A new product list (shop_charge_success) redraws it.
    /// </summary>
    public class HuanquShop : WindowBase
    {
        public Transform list;

        void Start()
        {
            Draw();
        }

        private void OnEnable()
        {
            EventCenter.Listen("shop_charge_success", OnEvtProducts);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("shop_charge_success", OnEvtProducts);
        }

        private void OnEvtProducts(params object[] arr)
        {
            Draw();
        }

        private void Draw()
        {
            for (int i = list.childCount - 1; i >= 0; i--)
            {
                Destroy(list.GetChild(i).gameObject);
            }
            foreach (MsgStoreConfigFishUpdate.StoreMedal medal in MedalStore.inst.medalShopList)
            {
                Transform row = Asset.LoadPrefab(list, "ui_huanqu_shop", "huanqu_item").transform;
                Config.ProductConf product = Config.GetProduct(medal.id);
                row.Find("name").GetComponent<Text>().text = product != null ? product.displayName : medal.id;
                row.Find("price").GetComponent<Text>().text = (product != null ? product.price : 0) + "奖章";
                string id = medal.id;
                row.Find("btn_exchange").GetComponent<Button>().onClick.AddListener(() => NetSender.OrderTransaction(id));
            }
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }
    }
}
