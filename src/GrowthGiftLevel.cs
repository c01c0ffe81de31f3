/*
 * Fills one growth-gift level row with its multiple, claim button state and up to three reward
 * icons, and sends a claim for its package and level id. Stat 1 enables the button; 0 and any
 * other stat grey it out with different captions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
	public class GrowthGiftLevel : MonoBehaviour
	{
		public Text multiple;
		public Button btnGet;
		public Text txtGet;
		public GameObject[] items;
		public Image[] icons;
		public Text[] counts;

		private int packageId;
		private int levelId;

		public void SetData(int packageId, MsgGrowthGiftInfo.Level level)
		{
			this.packageId = packageId;
			this.levelId = level.levelId;
			multiple.text = Utils.AbbrWan(level.multiple);
			if (level.stat == 1)
			{
				Utils.SetNormal(btnGet.GetComponent<Image>());
				Utils.SetNormal(txtGet);
				btnGet.enabled = true;
				txtGet.text = "领取";
			}
			else
			{
				Utils.SetGray(btnGet.GetComponent<Image>());
				Utils.SetGray(txtGet);
				btnGet.enabled = false;
				txtGet.text = level.stat == 0 ? "未达成" : "已领取";
			}
			// One reward uses the middle slot and two use the left and middle slots; three or more
			// fill all three slots, and rewards after the third are not shown.
			if (level.items.Count == 1)
			{
				items[0].SetActive(false);
				items[1].SetActive(true);
				items[2].SetActive(false);
				SetItem(level.items[0], 1);
			}
			else if (level.items.Count == 2)
			{
				items[0].SetActive(true);
				items[1].SetActive(true);
				items[2].SetActive(false);
				SetItem(level.items[0], 0);
				SetItem(level.items[1], 1);
			}
			else
			{
				items[0].SetActive(true);
				items[1].SetActive(true);
				items[2].SetActive(true);
				SetItem(level.items[0], 0);
				SetItem(level.items[1], 1);
				SetItem(level.items[2], 2);
			}
		}

		private void SetItem(MsgGiftItem item, int index)
		{
			string icon = "";
			// Ids 101, 102 and CRYSTAL1 use fixed icon names; all other ids look up their icon in
			// Config.
			if (item._id == 101)
			{
				icon = "icon_gold2";
			}
			else if (item._id == 102)
			{
				icon = "icon_diamond2";
			}
			else if (item._id == ItemID.CRYSTAL1)
			{
				icon = "icon_crystal";
			}
			else
			{
				icon = Config.GetItemIcon(item._id);
			}
			icons[index].sprite = Asset.LoadSprite("atlas_icon", icon);
			counts[index].text = Utils.AbbrWan(item._count);
		}

		public void OnBtnGet()
		{
			NetSender.GrowthGiftGet(packageId, levelId);
		}
	}
}
