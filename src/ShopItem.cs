/*
 * Renders one chip, diamond or conch shop entry and handles its buy button. Each SetItemData
 * overload fills the labels from Config.GetStoreConfig(innerId) and records productType and id.
 * OnBtnItem and the event handlers read those fields later. While enabled, the entry listens for
 * "buy_gold_addition" and "shop_theme_addition". The artifact bonus applies only to chip items,
 * and the theme bonus applies to any item whose id appears in the event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Fish
{
	public class ShopItem : MonoBehaviour
	{
		public Button btnItem;
		public Text twiceImg;
		public Text textPrice;
		public TextMeshProUGUI textName;
		public Image productIcon;
		public Text textGive;
		public string productType;
		public string id;
		public int innerid;
		public GameObject artifactAddition;// 盲盒额外加成

		public GameObject themeAddition;// 神通额外加成

		public GameObject vipPoint;
		public Text pointNumber;

		public TextMeshProUGUI intro2;

		/// <summary>
		/// The configured gold amount, set only by the chip overload. OnEvtBuyGoldAddition scales
		/// the bonus from it.
		/// </summary>
		private int nNumber;
		private void OnEnable()
		{
			EventCenter.Listen("buy_gold_addition", OnEvtBuyGoldAddition);
			EventCenter.Listen("shop_theme_addition", OnEvtShopThemeAddition);
		}

		void OnDisable()
		{
			EventCenter.Ignore("buy_gold_addition", OnEvtBuyGoldAddition);
			EventCenter.Ignore("shop_theme_addition", OnEvtShopThemeAddition);
		}

		void OnEvtBuyGoldAddition(object[] arr)
		{
			int addition = (int)arr[0];
			if (addition > 0 && productType == "chip")
			{
				artifactAddition.SetActive(true);
				Text value = artifactAddition.transform.Find("value").GetComponent<Text>();
				// The division happens first, in integers. For nNumber 250000 and addition 20, the
				// result is 2500 × 20 = 50000. Any amount below 100 yields 0.
				long r = nNumber / 100 * addition;
				value.text = Utils.AbbrWan(r);
			}
		}

		void OnEvtShopThemeAddition(object[] arr)
		{
			MsgShopThemeAddition msg = (MsgShopThemeAddition)arr[0];
			if (msg.items.ContainsKey(id))
			{
				MsgShopThemeAddition.Item item = msg.items[id];

				Image icon = themeAddition.transform.Find("icon").GetComponent<Image>();
				Text count = themeAddition.transform.Find("count").GetComponent<Text>();

				icon.sprite = Asset.LoadSprite("atlas_icon", item.itemIcon);
				count.text = item.itemCount;

				// For a chip item with a positive msg.addition, both bonuses are shown and looped;
				// this loop peaks at y -11. Otherwise the artifact bonus is hidden and the theme
				// bonus stays still.
				if (msg.addition > 0 && productType == "chip")
				{
					artifactAddition.SetActive(true);
					themeAddition.SetActive(true);
					themeAddition.transform.localPosition = new Vector2(-56f, -70f);

					ShiftAddition();
				}
				else
				{
					artifactAddition.SetActive(false);
					themeAddition.SetActive(true);
				}
			}
		}

		void ShiftAddition()
		{
			artifactAddition.StopAllActions();
			artifactAddition.RunAction(GAction.RepeatForever(
				GAction.Sequence(
					GAction.DelayTime(2f),
					GAction.MoveTo(0.5f, new Vector2(0f, 60f)),
					GAction.MoveTo(0f, new Vector2(0f, -50f)),
					GAction.DelayTime(2f),
					GAction.MoveTo(0.5f, new Vector2(0f, 11f))
				)
			));

			themeAddition.StopAllActions();
			themeAddition.RunAction(GAction.RepeatForever(
				GAction.Sequence(
					GAction.MoveTo(0f, new Vector2(-56f, -70f)),
					GAction.DelayTime(2f),
					GAction.MoveTo(0.5f, new Vector2(-56f, -11f)),
					GAction.DelayTime(2f),
					GAction.MoveTo(0.5f, new Vector2(-56f, 50f))
				)
			));
		}

		public void SetItemData(MsgStoreConfigFishUpdate.StoreChip info)
		{
			if (info == null)
			{
				return;
			}

			productType = "chip";
			id = info.id;
			innerid = info.innerId;

			// Once buyTimes reaches prstTimes, the extra-gift label and amount are hidden and the
			// icon is recentred at (-2, 20) with scale 1.
			if (info.buyTimes >= info.prstTimes)
			{
				twiceImg.gameObject.SetActive(false);
				textGive.gameObject.SetActive(false);
				productIcon.transform.localScale = new Vector3(1f, 1f, 1f);
				productIcon.transform.localPosition = new Vector3(-2f, 20f, 0f);
			}
			else
			{
				twiceImg.gameObject.SetActive(true);
				textGive.gameObject.SetActive(true);
			}
			nNumber = Config.GetStoreConfig(info.innerId).number;
			twiceImg.text = "再赠金币";
			textPrice.text = Config.GetStoreConfig(info.innerId).price.ToString() + "点券";
			productIcon.sprite = Asset.LoadSprite("atlas_icon", Config.GetStoreConfig(info.innerId).goods_icon);
			textGive.text = Utils.MoneyFormat(nNumber, 7);
			// The name is the formatted amount followed by the product-type name that
			// Shop.productNames holds for shop_type.
			textName.text = Utils.MoneyFormat(nNumber, 7) + Shop.productNames[Config.GetStoreConfig(info.innerId).shop_type];

			if (info.addition > 0)
			{
				artifactAddition.SetActive(true);
				Text value = artifactAddition.transform.Find("value").GetComponent<Text>();
				// Here nNumber is multiplied by info.addition directly, with no division by 100.
				long r = (long)(nNumber * info.addition);
				value.text = Utils.AbbrWan(r);
			}
		}

		public void SetItemData(MsgStoreConfigFishUpdate.StoreDiamond info)
		{
			if (info == null)
			{
				return;
			}

			productType = "diamond";
			id = info.id;
			innerid = info.innerId;

			if (info.buyTimes >= info.prstTimes)
			{
				twiceImg.gameObject.SetActive(false);
				textGive.gameObject.SetActive(false);
				productIcon.transform.localScale = new Vector3(1f, 1f, 1f);
				productIcon.transform.localPosition = new Vector3(-2f, 20f, 0f);
			}
			else
			{
				twiceImg.gameObject.SetActive(true);
				textGive.gameObject.SetActive(true);
			}
			twiceImg.text = "再赠钻石";
			textPrice.text = Config.GetStoreConfig(info.innerId).price.ToString() + "点券";
			productIcon.sprite = Asset.LoadSprite("atlas_icon", Config.GetStoreConfig(info.innerId).goods_icon);
			textGive.text = Utils.MoneyFormat(Config.GetStoreConfig(info.innerId).number, 7);
			textName.text = Utils.MoneyFormat(Config.GetStoreConfig(info.innerId).number, 7) + Shop.productNames[Config.GetStoreConfig(info.innerId).shop_type];
		}

		public void SetItemData(MsgStoreConfigFishUpdate.StoreConch info)
		{
			if (info == null)
			{
				return;
			}

			// innerid is not set for conch items. OnBtnItem does not read it for them, because
			// conch orders go straight to OrderTransaction.
			id = info.id;
			productType = "conch";

			twiceImg.gameObject.SetActive(false);
			textGive.gameObject.SetActive(false);

			productIcon.transform.localScale = new Vector3(1f, 1f, 1f);
			productIcon.transform.localPosition = new Vector3(-2f, 20f, 0f);

			// Conch items are priced in money, so the price is shown with "￥" and not as points.
			textPrice.text = "￥" + Config.GetStoreConfig(info.innerId).price;
			textPrice.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
			productIcon.sprite = Asset.LoadSprite("atlas_icon", Config.GetStoreConfig(info.innerId).goods_icon);
			textGive.text = Utils.MoneyFormat(Config.GetStoreConfig(info.innerId).number, 7);
			textName.text = Utils.MoneyFormat(Config.GetStoreConfig(info.innerId).number, 7) + Shop.productNames[Config.GetStoreConfig(info.innerId).shop_type];
		}

		public void OnBtnItem()
		{
			// Conch items are ordered immediately, with no confirmation box.
			if (productType == "conch")
			{
				NetSender.OrderTransaction(id);
			}
			else
			{
				Config.ConfigShop configShop = Config.GetStoreConfig(innerid);
				int price = configShop.price;
				// The point balance is compared with the configured price. If it is short,
				// certified players go to the StoreEx purchase and others get a prompt that
				// switches to the conch tab. If it is enough, a confirmation box guards the order.
				if (HandlerPlayerProperty.inst.conch < price)
				{
					if (Certificate.inst.isCertification)
					{
						StoreEx.inst.Buy(id, configShop.number.ToString(), Shop.productNames[Config.GetStoreConfig(innerid).shop_type], price);
					}
					else
					{
						MessageBox.Inst.Show(ShowConch, null, "点券不足，请充值");
					}
				}
				else
				{
					MessageBox.Inst.Show(DoOrderTransaction, null, "您确定消耗" + price + "点券兑换" + configShop.number.ToString() + Shop.productNames[configShop.shop_type] + "吗");
				}
			}
		}

		void ShowConch()
		{
			EventCenter.Trigger("shop_change_tab", "conch");
		}

		void DoOrderTransaction()
		{
			NetSender.OrderTransaction(id);
		}
	}
}
