/*
 * Lists the growth-gift packages from GrowthGiftData as toggles and shows the chosen package's
 * price, base reward and level rows. Init builds the toggles once data exists and selects the
 * first package that is unbought or has a level not at stat 2. If the data is missing when the
 * window starts, the first "growth_gift_info" event builds it; later events redraw the current
 * selection. Level 0 of each package is handled by the window's own buttons, while levels 1 and up
 * become GrowthGiftLevel rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Fish
{
	public class GrowthGift : WindowBase
	{
		public Transform packageRoot;
		public Transform levelRoot;
		public Text titlePrice;
		public Text titleReward;
		public Text gold;
		public Button btnGet;
		public Text txtGet;
		public GameObject btnBuy;
		public Text price;

		private int selectIndex;
		private bool packagesBuilt;

		void Start()
		{
			Init();
		}

		void OnEnable()
		{
			EventCenter.Listen("growth_gift_info", this.OnEventGrowthGiftInfo);
		}

		void OnDisable()
		{
			EventCenter.Ignore("growth_gift_info", this.OnEventGrowthGiftInfo);
		}

		private void Init()
		{
			List<MsgGrowthGiftInfo.Package> packages = GrowthGiftData.inst.packages;
			if (packages == null)
				return;
			packagesBuilt = true;
			UIScrollView scrollView = packageRoot.GetComponent<UIScrollView>();
			scrollView.Clear(false);
			// index copies i so each listener keeps its own package index rather than sharing the
			// loop variable.
			for (int i = 0, count = packages.Count; i < count; i++)
			{
				GameObject go = scrollView.Copy(i);
				go.transform.Find("Background/Text").GetComponent<TMPro.TextMeshProUGUI>().text = packages[i].packageName;
				int index = i;
				Toggle toggle = go.GetComponent<Toggle>();
				toggle.isOn = false;
				toggle.onValueChanged.AddListener((value) =>
				{
					OnSelectPackage(index, value);
				});
			}
			packageRoot.GetComponent<UIToggleGroup>().Refresh();
			for (int i = 0, count = packages.Count; i < count; i++)
			{
				MsgGrowthGiftInfo.Package package = packages[i];
				// If every package is bought and all its levels are at stat 2, no toggle is
				// selected.
				if (!package.bought)
				{
					SelectPackage(i);
					break;
				}
				bool have = false;
				foreach (MsgGrowthGiftInfo.Level level in package.levels)
				{
					if (level.stat != 2)
					{
						SelectPackage(i);
						have = true;
						break;
					}
				}
				if (have)
					break;
			}
		}

		/// <summary>
		/// Fresh data from the server redraws the current selection; the first data a window
		/// opened without builds its packages.
		/// </summary>
		private void OnEventGrowthGiftInfo(params object[] arr)
		{
			if (!packagesBuilt)
			{
				Init();
				return;
			}
			OnSelectPackage(selectIndex, true);
		}

		private void SelectPackage(int index)
		{
			// Indices beyond the built toggles are ignored.
			if (index < packageRoot.childCount)
			{
				packageRoot.GetChild(index).GetComponent<Toggle>().isOn = true;
			}
		}

		private void OnSelectPackage(int index, bool isOn)
		{
			// Toggle-off events are ignored, so only the newly selected toggle redraws.
			if (!isOn)
				return;
			selectIndex = index;
			MsgGrowthGiftInfo.Package package = GrowthGiftData.inst.packages[index];
			titlePrice.text = package.price.ToString();
			titleReward.text = package.value.ToString();
			MsgGrowthGiftInfo.Level level = package.levels[0];
			gold.text = Utils.GetGainNumberString(level.items[0]._count);
			price.text = package.price.ToString();
			// Level 0's stat drives the buttons: 0 shows the buy button, 2 greys out and disables
			// the get button, and any other value enables it.
			btnBuy.SetActive(level.stat == 0);
			if (level.stat == 2)
			{
				Utils.SetGray(btnGet.GetComponent<Image>());
				Utils.SetGray(txtGet);
				btnGet.interactable = false;
				txtGet.text = "已领取";
			}
			else
			{
				Utils.SetNormal(btnGet.GetComponent<Image>());
				Utils.SetNormal(txtGet);
				btnGet.interactable = true;
				txtGet.text = "领取";
			}
			UIScrollView scrollView = levelRoot.GetComponent<UIScrollView>();
			scrollView.Clear(false);
			// Starting at 1 skips level 0, so row i-1 shows level i.
			for (int i = 1, count = package.levels.Count; i < count; i++)
			{
				MsgGrowthGiftInfo.Level data = package.levels[i];
				GameObject go = scrollView.Copy(i - 1);
				go.GetComponent<GrowthGiftLevel>().SetData(package.packageId, data);
			}
		}

		public void OnBtnGet()
		{
			MsgGrowthGiftInfo.Package package = GrowthGiftData.inst.packages[selectIndex];
			// Claiming level 0 before purchase shows a buy-first prompt instead of sending.
			if (package.levels[0].stat == 0)
			{
				MessageBox.Inst.Show("请先购买礼包");
				return;
			}
			NetSender.GrowthGiftGet(package.packageId, 0);
		}

		public void OnBtnBuy()
		{
			var package = GrowthGiftData.inst.packages[selectIndex];
			// When conch is short, the conch shop opens and BI id 120075 is reported instead of
			// buying.
			if (package.price > HandlerPlayerProperty.inst.conch)
			{
				Shop.ShowWindow("conch", true);
				BI.Inst.ReportBi(120075);
				return;
			}
			NetSender.SendFishMsg("growth_gift", "buy", "packageId", package.packageId);
		}
	}
}
