/*
 * Shows one bag slot: its icon, and either its count or a buy hint when the count is zero or less.
 * Selection highlighting is kept in step across slots through the "click_bag_item" event: a click
 * broadcasts the slot's item id, and every enabled slot lights up only if the id is its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
	public class BagItem : MonoBehaviour
	{
		public Image _icon;
		public Image _selectLight;
		public Image _buy_tip;
		public Text _num;

		public void SetItemData(BagItemInfo info)
		{
			_itemId = info.itemId;
			_icon.sprite = Asset.LoadSprite("atlas_icon", info.icon);
			_selectLight.gameObject.SetActive(false);
			// For ITEM_MULTI the icon depends on whether Wing's fury is up, and players at VIP
			// level 5 or above get the next icon tier.
			if (_itemId == ItemID.ITEM_MULTI)
			{
				if(Me.vipLevel < 5)
					_icon.sprite = Asset.LoadSprite("atlas_icon", Wing.inst.furyUp ? "icon_fury2" : "icon_fury1"); 
				else
					_icon.sprite = Asset.LoadSprite("atlas_icon", Wing.inst.furyUp ? "icon_fury3" : "icon_fury2"); 
			}
			if (info.count <= 0)
			{
				_buy_tip.gameObject.SetActive(true);
				_num.gameObject.SetActive(false);
			}
			else
			{
				_buy_tip.gameObject.SetActive(false);
				_num.gameObject.SetActive(true);
				_num.text = info.count.ToString();
			}
		}

		private int _itemId;

		private void OnEnable()
		{
			EventCenter.Listen("click_bag_item", ClickBagItem);
		}

		private void OnDisable()
		{
			EventCenter.Ignore("click_bag_item", ClickBagItem);
		}

		private void ClickBagItem(params object[] arr)
		{
			int id = (int)arr[0];
			_selectLight.gameObject.SetActive(id==_itemId);
		}

		public void OnBtnItem()
		{
			EventCenter.Trigger("click_bag_item", _itemId);
		}
	}
}
