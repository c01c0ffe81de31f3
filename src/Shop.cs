/*
 * Multi-tab shop window with gold, diamond, coupon and gift tabs. The static ShowWindow entry
 * points first divert to the FirstCharge popup while Store.inst.isPenny is 0. Otherwise they open
 * the shop and call one tab handler. Each handler reports a BI event, rebuilds the content through
 * InitScrollView, and swaps tab text and button sprites so the chosen tab looks selected. The
 * current tab is kept in shopType, and a purchase-success event rebuilds that same tab.
 * InitScrollView also refreshes the VIP progress panel from Me on every rebuild.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

namespace Fish
{
    public class Shop : WindowBase
    {
        public ScrollRect scrollRect;
        public Button btnGold;
        public Button btnDiamond;
        public Button btnCoupon;
        public Button btnGift;
        public Image textGold;
        public Image textDiamond;
        public Image textCoupon;
        public Image textGift;

        public Slider slideVip;
        public Text textCurVip;
        public Text textNextVip;
        public Text textMoreCharge;
        public Text textVip;
        public TextMeshProUGUI textHigh;
        public GameObject vipInfo;
        public Text vipPro;

        public ShopGift gift;
        /// <summary>
        /// Name of the tab last built by InitScrollView. OnBtnGift compares against it to skip
        /// rebuilding, and OnEvtBuySuccess reuses it.
        /// </summary>
        string shopType = "chip";
        /// <summary>
        /// Static so ShowWindowWithScrollGift can set it before the window exists. The next
        /// gift-tab build reads it and resets it to false.
        /// </summary>
        private static bool isNeedScrollGift = false;

        public GameObject hw_node;
        public GameObject fish_node;

        void OnEnable()
        {
            // Checked on every enable, so the gift tab button appears only once ShopGiftData has
            // loaded packages.
            if (ShopGiftData.inst.packages != null)
            {
                btnGift.gameObject.SetActive(true);
            }
            else
            {
                btnGift.gameObject.SetActive(false);
            }
            EventCenter.Listen("shop_charge_success", OnEvtBuySuccess);
            EventCenter.Listen("shop_change_tab", OnEvtChangeTab);
        }

        void OnDisable()
        {
            EventCenter.Ignore("shop_charge_success", OnEvtBuySuccess);
            EventCenter.Ignore("shop_change_tab", OnEvtChangeTab);
        }

        void OnEvtBuySuccess(params object[] arr)
        {
            InitScrollView(shopType);
        }

        void OnEvtChangeTab(params object[] arr)
        {
            // arr[0] must be a string. Any value other than the four tab names is ignored.
            string type = (string)arr[0];
            if (type == "chip")
            {
                OnBtnGold();

            }
            else if (type == "diamond")
            {
                OnBtnDiamond();
            }
            else if (type == "conch")
            {
                OnBtnConch();
            }
            else if (type == "gift")
            {
                OnBtnGift();
            }
        }

        void InitScrollView(string type)
        {
            shopType = type;
            // Iterates backwards and uses DestroyImmediate so the old items are gone, and
            // childCount has dropped, before the new items are added in the same frame.
            for (int i = scrollRect.content.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(scrollRect.content.GetChild(i).gameObject);
            }

            // Each list entry of the chosen Store list gets one shop_item prefab under the scroll
            // content. An empty list leaves the content empty.
            if (type == "chip")
            {
                for (int i = 0; i < Store.inst.chipShopLists.Count; i++)
                {
                    Asset.LoadPrefab<ShopItem>(scrollRect.content.transform, "ui_shop", "shop_item").SetItemData(Store.inst.chipShopLists[i]);
                }
            }
            else if (type == "diamond")
            {
                for (int i = 0; i < Store.inst.diamondShopLists.Count; i++)
                {
                    Asset.LoadPrefab<ShopItem>(scrollRect.content.transform, "ui_shop", "shop_item").SetItemData(Store.inst.diamondShopLists[i]);
                }
            }
            else if (type == "conch")
            {
                for (int i = 0; i < Store.inst.conchShopLists.Count; i++)
                {
                    Asset.LoadPrefab<ShopItem>(scrollRect.content.transform, "ui_shop", "shop_item").SetItemData(Store.inst.conchShopLists[i]);
                }
            }
            else if (type == "gift")
            {
                // The gift view goes under anchor, not the scroll content, so the clear loop above
                // does not remove it; the other tab handlers destroy it, and rebuilding this tab
                // destroys the old one first.
                if (gift != null)
                {
                    Destroy(gift.gameObject);
                }
                gift = Asset.LoadPrefab<ShopGift>(anchor.transform, "ui_shop", "shop_gift");
                // The flag is set right after instantiation, before the gift view's Start runs, so
                // Start sees it and schedules the scroll.
                if (gift != null && isNeedScrollGift == true)
                {
                    gift.scrollToCrystal = true;
                }
                // Reset whether or not a gift view loaded, so one request scrolls at most once.
                isNeedScrollGift = false;
            }

            // Sent on every rebuild, including the rebuild after a purchase succeeds.
            NetSender.SendFishMsg("game", "get_privilege_add_ratio_info");

            // Level 9 shows only the top-level text and hides the progress panel.
            if (Me.vipLevel == 9)
            {
                textHigh.gameObject.SetActive(true);
                vipInfo.gameObject.SetActive(false);
            }
            else
            {
                textHigh.gameObject.SetActive(false);
                vipInfo.gameObject.SetActive(true);
                textCurVip.text = "VIP" + Me.vipLevel;
                textNextVip.text = "VIP" + (Me.vipLevel + 1);

                hw_node.SetActive(false);
                fish_node.SetActive(true);

                // Integer division by 10 on both values: vipExp 1234 and vipExpNext 5000 display
                // as "123/500".
                vipPro.text = Me.vipExp / 10 + "/" + Me.vipExpNext / 10;
                // Multiplying by 1f forces float division, so the same numbers give a slider value
                // of 0.2468 rather than 0.
                slideVip.value = Me.vipExp * 1f / Me.vipExpNext;
                // Remaining amount, again divided by 10: (5000 - 1234) / 10 = 376.
                textMoreCharge.text = ((Me.vipExpNext - Me.vipExp) / 10).ToString();
                textVip.text = "VIP" + (Me.vipLevel + 1);

                // Fixed positions are reapplied on every rebuild.
                textMoreCharge.rectTransform.localPosition = new Vector3(-266.7f, -205.8f, 0f);
                textVip.rectTransform.localPosition = new Vector3(-96.1f, -206.9f, 0f);
            }
        }

        /// <summary>
        /// The BI report is sent even when the gift tab is already active. Only the rebuild and
        /// sprite swap are skipped.
        /// </summary>
        public void OnBtnGift()
        {
            BI.Inst.ReportBi(120084);
            if (shopType == "gift")
            {
                return;
            }

            InitScrollView("gift");

            // The selected tab gets white text, and the others get blue text.
            textGift.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_white_gift");
            textGold.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_coin");
            textCoupon.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_counting");
            textDiamond.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_diamond");

            // Called after each sprite swap so every image resizes to its new sprite.
            textGift.SetNativeSize();
            textGold.SetNativeSize();
            textCoupon.SetNativeSize();
            textDiamond.SetNativeSize();

            // In every tab handler, the selected button gets shop_btn_blue_common and the other
            // three get shop_btn_blue_press.
            btnGold.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnDiamond.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnCoupon.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnGift.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_common");
        }

        public void OnBtnClose()
        {
            // The refresh event is raised before the window is destroyed.
            EventCenter.Trigger("MAGIC_UI_REFRESH");
            Destroy(gameObject);
        }

        public void OnBtnVip()
        {
            // The shop closes first, then the VIP popup from the ui_lobby bundle opens.
            Destroy(gameObject);
            Popup.Show("ui_lobby", "vip");
        }

        /// <summary>
        /// The gold tab builds the chip list.
        /// </summary>
        public void OnBtnGold()
        {
            BI.Inst.ReportBi(120081);
            InitScrollView("chip");

            // InitScrollView only destroys a gift view when rebuilding the gift tab, so leaving
            // that tab removes it here and clears the reference.
            if (gift != null)
            {
                Destroy(gift.gameObject);
                gift = null;
            }

            textGift.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_gift");
            textGold.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_white_coin");
            textCoupon.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_counting");
            textDiamond.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_diamond");

            textGift.SetNativeSize();
            textGold.SetNativeSize();
            textCoupon.SetNativeSize();
            textDiamond.SetNativeSize();


            btnGold.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_common");
            btnDiamond.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnCoupon.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnGift.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
        }

        /// <summary>
        /// Same steps as OnBtnGold, using the diamond list and selecting the diamond tab.
        /// </summary>
        public void OnBtnDiamond()
        {
            BI.Inst.ReportBi(120082);
            InitScrollView("diamond");

            if (gift != null)
            {
                Destroy(gift.gameObject);
                gift = null;
            }

            textGift.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_gift");
            textGold.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_coin");
            textCoupon.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_counting");
            textDiamond.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_white_diamond");

            textGift.SetNativeSize();
            textGold.SetNativeSize();
            textCoupon.SetNativeSize();
            textDiamond.SetNativeSize();

            btnGold.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnDiamond.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_common");
            btnCoupon.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnGift.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
        }

        /// <summary>
        /// Same steps as OnBtnGold, using the conch list and selecting the coupon tab.
        /// </summary>
        public void OnBtnConch()
        {
            BI.Inst.ReportBi(120083);
            InitScrollView("conch");

            if (gift != null)
            {
                Destroy(gift.gameObject);
                gift = null;
            }

            textGift.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_gift");
            textGold.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_coin");
            textCoupon.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_white_counting");
            textDiamond.sprite = Asset.LoadSprite("atlas_shop_new", "shop_txt_blue_diamond");

            textGift.SetNativeSize();
            textGold.SetNativeSize();
            textCoupon.SetNativeSize();
            textDiamond.SetNativeSize();

            btnGold.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnDiamond.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
            btnCoupon.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_common");
            btnGift.image.sprite = Asset.LoadSprite("atlas_shop_new", "shop_btn_blue_press");
        }

        /// <summary>
        /// Static lookup from product type id to display name. The keys are 1, 2 and 4, with no
        /// entry for 3.
        /// </summary>
        public static Dictionary<int, string> productNames = new Dictionary<int, string>
        {
            {1,"金币"},
            {2,"钻石"},
            {4,"点券"}
        };

        /// <summary>
        /// With isShowPenny true and isPenny 0, only the FirstCharge popup opens, and it remembers
        /// type for later. With isPenny nonzero, or isShowPenny false, the shop opens on the tab
        /// that matches type. An unknown type opens nothing.
        /// </summary>
        public static void ShowWindow(string type, bool isShowPenny = true)
        {
            if (isShowPenny)
            {
                // 未购买首充时先弹出首充页面
                if(Store.inst.isPenny == 0)
                {
                    // A null result means no popup opened, and the method still returns without
                    // opening the shop.
                    FirstCharge charge = Popup.Show<FirstCharge>("ui_shop", "charge");
                    if (charge != null)
                    {
                        charge.SetShopInfo(true, type);
                    }
                    return;
                }
            }

            if (type == "chip")
            {
                Shop shop = Popup.Show<Shop>("ui_shop", "shop");
                if (shop != null)
                {
                    shop.OnBtnGold();
                }
            }
            else if (type == "diamond")
            {
                Shop shop = Popup.Show<Shop>("ui_shop", "shop");
                if (shop != null)
                {
                    shop.OnBtnDiamond();
                }
            }
            else if (type == "conch")
            {
                Shop shop = Popup.Show<Shop>("ui_shop", "shop");
                if (shop != null)
                {
                    shop.OnBtnConch();
                }
            }
            else if (type == "gift")
            {
                Shop shop = Popup.Show<Shop>("ui_shop", "shop");
                if (shop != null)
                {
                    shop.OnBtnGift();
                }
            }
        }

        /// <summary>
        /// Same flow as ShowWindow, but it first stores isScroll in the static flag. The flag takes
        /// effect only when a gift tab is later built. If the FirstCharge popup intercepts, the
        /// flag stays set until the shop reaches the gift tab.
        /// </summary>
        public static void ShowWindowWithScrollGift(string type, bool isShowPenny = true, bool isScroll = true)
        {
            isNeedScrollGift = isScroll;
            if (isShowPenny)
            {
                // 未购买首充时先弹出首充页面
                if(Store.inst.isPenny == 0)
                {
                    FirstCharge charge = Popup.Show<FirstCharge>("ui_shop", "charge");
                    if (charge != null)
                    {
                        charge.SetShopInfo(true, type);
                    }
                    return;
                }
            }

            if (type == "chip")
            {
                Shop shop = Popup.Show<Shop>("ui_shop", "shop");
                if (shop != null)
                {
                    shop.OnBtnGold();
                }
            }
            else if (type == "diamond")
            {
                Shop shop = Popup.Show<Shop>("ui_shop", "shop");
                if (shop != null)
                {
                    shop.OnBtnDiamond();
                }
            }
            else if (type == "conch")
            {
                Shop shop = Popup.Show<Shop>("ui_shop", "shop");
                if (shop != null)
                {
                    shop.OnBtnConch();
                }
            }
            else if (type == "gift")
            {
                Shop shop = Popup.Show<Shop>("ui_shop", "shop");
                if (shop != null)
                {
                    shop.OnBtnGift();
                }
            }
        }
    }
}
