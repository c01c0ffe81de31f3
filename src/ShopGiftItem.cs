/*
 * Renders one gift-store package card and handles a click on its buy button. SetData fills every
 * widget from a MsgGiftStore.Package and stores prodId, limit_type and nPrice. OnBtn, OnSoldOut,
 * the red dot and the countdown read those fields later. While the card is enabled it listens for
 * "shop_theme_addition" and, if the event has an entry for its prodId, shows the theme bonus and
 * loops it with the artifact bonus. Time-limited packages tick down once per second and show the
 * sold-out overlay at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Fish
{
	public class ShopGiftItem : MonoBehaviour
	{
		public GameRedDot redDot;
		string prodId;

		public TextMeshProUGUI title;
		public Image icon;

		public GameObject artifactAddition;// 盲盒额外加成

		public GameObject themeAddition;// 神通额外加成

		public GameObject descBg;
		public Text desc;

		public GameObject tips;
		public TextMeshProUGUI tipsTxt;
		public GameObject arrow1;
		public GameObject arrow2;

		public GameObject item1;
		public Image itemIcon1;
		public Text itemCount1;

		public GameObject item2;
		public Image itemIcon2;
		public Text itemCount2;

		public GameObject item3;
		public Image itemIcon3;
		public Text itemCount3;

		public Image label;
		public Image value;
		public TextMeshProUGUI countdown;
		public Text price;

		public GameObject soldOut;
		public GameObject vipPoint;
		public Text pointNumber;

		int seconds;
		int nPrice;
		string limit_type;
		public void SetData(MsgGiftStore.Package package)
		{
			prodId = package.prodId;

			// SetRedDot runs 0.1 s later rather than now. It reads prodId, which is assigned just
			// above.
			Invoke("SetRedDot", 0.1f);

			// 指定礼包添加边框特效
			if (prodId == "TY28GIFTSTORE12209" && !package.soldOut)
			{
				Asset.LoadPrefab(transform, "ui_effect", "shop_item_biankuang");
			}

			// 购买次数限制
			switch (package.limit_type)
			{
				// Only "life" and "perDay" set the title. Any other limit type leaves the title
				// text as it was.
				case "life":
					title.text = string.Format("终身限购{0}次", package.title);
					break;
				case "perDay":
					title.text = string.Format("每日限购{0}次", package.title);
					break;
			}
			// Stored so that OnSoldOut can pick its message.
			limit_type = package.limit_type;

			// 额外加成
			CheckArtifactAddition(package);

			// 图标
			SetIcon(package.icon);

			// 介绍
			descBg.SetActive(!string.IsNullOrEmpty(package.desc));
			desc.text = package.desc;

			// 提示
			SetTips(package.tips, package.tipsType);

			// 物资
			SetItems(package);

			// 折扣
			if (string.IsNullOrEmpty(package.value))
			{
				// An empty value means a free package: only the free label is shown, centred at x
				// 0. Otherwise the label shifts to x -68 to make room for the value sprite named
				// by package.value.
				label.sprite = Asset.LoadSprite("atlas_gift", "gift_txt_free");
				label.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -78f);
				label.SetNativeSize();
				value.gameObject.SetActive(false);
			}
			else
			{
				label.sprite = Asset.LoadSprite("atlas_gift", "gift_value");
				label.GetComponent<RectTransform>().anchoredPosition = new Vector2(-68f, -78f);
				label.SetNativeSize();
				value.gameObject.SetActive(true);
				value.sprite = Asset.LoadSprite("atlas_gift", package.value);
				value.SetNativeSize();
			}

			// 倒计时
			SetCountdown(package.countdown);

			// 价格
			nPrice = package.price * 10;
			// nPrice is package.price times ten points. A price of 1 gives nPrice 10 and shows
			// "￥1"; a price of 5 shows "50点券". A price of 0 gives nPrice 0, which OnBtn treats as
			// free.
			if (nPrice == 10)
			{
				price.text = "￥1";
			}
			else
			{
				price.text = nPrice.ToString() + "点券";
			}

			// 售罄
			soldOut.SetActive(package.soldOut);
		}

		void OnEnable()
		{
			EventCenter.Listen("shop_theme_addition", OnEvtShopThemeAddition);
		}

		void OnDisable()
		{
			EventCenter.Ignore("shop_theme_addition", OnEvtShopThemeAddition);
		}

		void OnEvtShopThemeAddition(object[] arr)
		{
			// arr[0] must be a MsgShopThemeAddition or the cast throws. Its items are keyed by
			// product id.
			MsgShopThemeAddition msg = (MsgShopThemeAddition)arr[0];
			if (msg.items.ContainsKey(prodId))
			{
				MsgShopThemeAddition.Item item = msg.items[prodId];

				Image icon = themeAddition.transform.Find("icon").GetComponent<Image>();
				Text count = themeAddition.transform.Find("count").GetComponent<Text>();

				icon.sprite = Asset.LoadSprite("atlas_icon", item.itemIcon);
				count.text = item.itemCount;

				// This also turns artifactAddition on, even if CheckArtifactAddition hid it. The
				// start position (-56, -70) matches the first step of themeAddition's loop.
				artifactAddition.SetActive(true);
				themeAddition.SetActive(true);
				themeAddition.transform.localPosition = new Vector2(-56f, -70f);

				ShiftAddition();
			}
		}

		void ShiftAddition()
		{
			// Stopping old actions first keeps repeated events from stacking loops. Both loops
			// last 5 s. The artifact bonus waits 2 s, slides up to y 60, jumps to -50, waits 2 s
			// and slides back to 11. Meanwhile the theme bonus goes -70 → -8 → 50.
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
					GAction.MoveTo(0.5f, new Vector2(-56f, -8f)),
					GAction.DelayTime(2f),
					GAction.MoveTo(0.5f, new Vector2(-56f, 50f))
				)
			));
		}

		void SetRedDot()
		{
			redDot.SetDotName("gift_store_" + prodId);
		}

		// 售罄
		public void OnSoldOut()
		{
			// A "life" limit tells the player to choose another item; any other limit type tells
			// them to come back tomorrow.
			if (limit_type == "life")
			{
				MessageBox.Inst.Show("非常抱歉，该礼包已售罄，请选择其它商品");
			}
			else
			{
				MessageBox.Inst.Show("非常抱歉，该礼包已售罄，请明日再来！");
			}
		}

		public void OnBtn()
		{
			// A free package is requested from the server directly, with no confirmation box.
			if (nPrice == 0)
			{
				NetSender.SendFishMsg("game", "gift_store_free_get", "productId", prodId);
			}
			else
			{
				// The purchase goes to the StoreEx real-money path when the point balance is
				// short, and always for this one product id. Players who are not certified instead
				// get a prompt whose confirm button switches the shop to the conch tab.
				if (HandlerPlayerProperty.inst.conch < nPrice || prodId == "TY28TEXGIFTSTORE12209")
				{
					if (Certificate.inst.isCertification)
					{
						StoreEx.inst.Buy(prodId, "", "礼包", nPrice);
					}
					else
					{
						MessageBox.Inst.Show(ShowConch, null, "点券不足，请充值");
					}
				}
				else
				{
					// With enough points, the order is sent only after the player confirms.
					MessageBox.Inst.Show(DoOrderTransaction, null, "您确定消耗" + nPrice.ToString() + "点券兑换礼包吗");
				}
			}
		}
		void ShowConch()
		{
			EventCenter.Trigger("shop_change_tab", "conch");
		}

		private void DoOrderTransaction()
		{
			NetSender.OrderTransaction(prodId);
		}

		#region 数据
		void SetIcon(string _icon)
		{
			// The icon is looked up in atlas_icon first and falls back to atlas_gift.
			Sprite sp = Asset.LoadSprite("atlas_icon", _icon);
			if (sp == null)
			{
				sp = Asset.LoadSprite("atlas_gift", _icon);
			}
			icon.sprite = sp;
			icon.SetNativeSize();
		}

		void CheckArtifactAddition(MsgGiftStore.Package package)
		{
			if (package.addition > 0)
			{
				artifactAddition.SetActive(true);
				Text value = artifactAddition.transform.Find("value").GetComponent<Text>();
				value.text = Utils.MoneyFormat(package.addition, 7);
			}
			else
			{
				artifactAddition.SetActive(false);
			}
		}

		void SetTips(string _tips, int tipsType)
		{
			if (string.IsNullOrEmpty(_tips))
			{
				tips.SetActive(false);
				return;
			}

			tips.SetActive(true);
			tipsTxt.text = _tips;

			// Both arrows are shown only for tipsType 2.
			arrow1.SetActive(tipsType == 2);
			arrow2.SetActive(tipsType == 2);
		}

		/// <summary>
		/// Fills three fixed slots. One item uses only the centre slot. Two items use the outer
		/// slots, pulled in to x ±30. Three or more use all slots at x ±60 and ignore any extra
		/// items. An empty list hides every slot.
		/// </summary>
		void SetItems(MsgGiftStore.Package package)
		{
			// 三个物资
			if (package.items.Count == 1)
			{
				item1.SetActive(false);
				item2.SetActive(true);
				item3.SetActive(false);
				itemIcon2.sprite = Asset.LoadSprite("atlas_icon", package.items[0].icon);
				itemCount2.text = package.items[0].count;
			}
			else if (package.items.Count == 2)
			{
				item1.SetActive(true);
				item2.SetActive(false);
				item3.SetActive(true);
				item1.transform.localPosition = new Vector2(-30f, 0f);
				item3.transform.localPosition = new Vector2(30f, 0f);
				itemIcon1.sprite = Asset.LoadSprite("atlas_icon", package.items[0].icon);
				itemCount1.text = package.items[0].count;
				itemIcon3.sprite = Asset.LoadSprite("atlas_icon", package.items[1].icon);
				itemCount3.text = package.items[1].count;
			}
			else if (package.items.Count >= 3)
			{
				item1.SetActive(true);
				item2.SetActive(true);
				item3.SetActive(true);
				item1.transform.localPosition = new Vector2(-60f, 0f);
				item3.transform.localPosition = new Vector2(60f, 0f);
				itemIcon1.sprite = Asset.LoadSprite("atlas_icon", package.items[0].icon);
				itemCount1.text = package.items[0].count;
				itemIcon2.sprite = Asset.LoadSprite("atlas_icon", package.items[1].icon);
				itemCount2.text = package.items[1].count;
				itemIcon3.sprite = Asset.LoadSprite("atlas_icon", package.items[2].icon);
				itemCount3.text = package.items[2].count;
			}
			else
			{
				item1.SetActive(false);
				item2.SetActive(false);
				item3.SetActive(false);
			}
		}

		void SetCountdown(int _seconds)
		{
			// Zero or a negative value means the package has no time limit.
			if (_seconds <= 0)
			{
				// 无限时封包
				countdown.gameObject.SetActive(false);
			}
			else
			{
				// 正常倒计时
				CancelInvoke("_OnCountdown");
				seconds = _seconds;
				countdown.gameObject.SetActive(true);
				countdown.text = _FormatSeconds(_seconds);
				InvokeRepeating("_OnCountdown", 1f, 1f);
			}
		}

		void _OnCountdown()
		{
			// Example: starting from 3, the text shows 00:00:02 after one second. When it reaches
			// 0 the countdown hides, the sold-out overlay shows and the timer stops.
			seconds -= 1;
			if (seconds <= 0) // 到时了
			{
				countdown.gameObject.SetActive(false);
				soldOut.SetActive(true);
				CancelInvoke("_OnCountdown");
			}
			else
			{
				countdown.text = _FormatSeconds(seconds);
			}
		}

		string _FormatSeconds(int seconds)
		{
			// Example: 3725 gives h 1, leaving 125; then m 2, leaving s 5, so the text reads
			// "01:02:05".
			int h = seconds / 3600;
			seconds %= 3600;
			int m = seconds / 60;
			seconds %= 60;

			return string.Format("{0:D2}:{1:D2}:{2:D2}后礼包消失", h, m, seconds);
		}
		#endregion
	}
}
