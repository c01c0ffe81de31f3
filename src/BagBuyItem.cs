/*
 * Runs a quantity picker for buying one item with diamonds. SetData fixes the price and a cap from
 * the player's diamonds and the room left under the item's limit. The add and subtract buttons,
 * and their held-press repeats, move buyCount within 1..cap and wrap around at either end. OnBtnOK
 * sends the final count to the server and closes the window. Every change rewrites both labels:
 * the count, and the count times the price.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Fish
{
	public class BagBuyItem : WindowBase
	{
		public TextMeshProUGUI _diamondNum;
		public TextMeshProUGUI _buyNum;

		private int _itemId;
		private int _srvItemId;
		private int _buyItemPrice;

		private int maxBuyNumber;
		private int buyStep;

		private int minBuyCount = 1;
		private int maxBuyCount;
		private int buyCount;

		public void SetData(int itemId)
		{
			Config.Item itemConfig = Config.GetItem(itemId);
			BagItemInfo info = Bag.inst.GetItemInfoById(itemId);
			_srvItemId = itemConfig.serve_id;
			_buyItemPrice = itemConfig.price;
			minBuyCount = 1;
			// The cap is the smaller of what the diamonds pay for and the room left below
			// maxNumber, and integer division drops the remainder; e.g. 95 diamonds at price 10
			// allow 9, maxNumber 20 with 15 held allows 5, so the cap is 5.
			int allowToBuyByDiamond = (int)(HandlerPlayerProperty.inst.diamond) / itemConfig.price;
			int allowToBuyByCount = itemConfig.maxNumber - info.count;
			maxBuyCount = Math.Min(allowToBuyByDiamond, allowToBuyByCount);
			buyCount = minBuyCount;
			_buyNum.text = minBuyCount.ToString();
			_diamondNum.text = (minBuyCount * itemConfig.price).ToString();
		}

		public void OnBtnOK()
		{
			// With a cap below 1 no diamonds afford even one; a count wrapped below 1 is not sent.
			if (maxBuyCount < minBuyCount)
			{
				MessageBox.Inst.Show("钻石不够");
			}
			else if (buyCount >= minBuyCount)
			{
				NetSender.BagBuyItem(buyCount, _srvItemId);
			}
			Destroy(gameObject);
		}

		public void OnBtnCancel()
		{
			Destroy(gameObject);
		}

		public void OnBtnAdd()
		{
			// Past the cap the count wraps back to 1 rather than stopping.
			if (buyCount < maxBuyCount)
			{
				buyCount++;
				_buyNum.text = buyCount.ToString();
				_diamondNum.text = (buyCount * _buyItemPrice).ToString();
			}
			else
			{
				buyCount = minBuyCount;
				_buyNum.text = buyCount.ToString();
				_diamondNum.text = (buyCount * _buyItemPrice).ToString();
			}
		}

		public void OnBtnSub()
		{
			// At 1 the count wraps up to the cap.
			if (buyCount > minBuyCount)
			{
				buyCount--;
				_buyNum.text = buyCount.ToString();
				_diamondNum.text = (buyCount * _buyItemPrice).ToString();
			}
			else
			{
				buyCount = maxBuyCount;
				_buyNum.text = buyCount.ToString();
				_diamondNum.text = (buyCount * _buyItemPrice).ToString();
			}
		}

		public void OnBtnPress()
		{
			// While held, AutoBuyAdd runs after 0.1 s and then every 0.2 s, each tick adding a
			// step one larger than the last; from 1 with a cap of 20 the counts go 2, 4, 7, 11,
			// 16, then wrap to 1.
			InvokeRepeating("AutoBuyAdd", 0.1f, 0.2f);
		}

		public void OnBtnPressCancel()
		{
			CancelInvoke("AutoBuyAdd");
			// Resetting the step makes the next held press start again at increments of 1.
			buyStep = 0;
		}

		public void OnBtnPressUp()
		{
			CancelInvoke("AutoBuyAdd");
			buyStep = 0;
		}

		private void AutoBuyAdd()
		{
			buyStep++;
			if (buyStep + buyCount < maxBuyCount)
			{
				buyCount += buyStep;
				_buyNum.text = buyCount.ToString();
				_diamondNum.text = (buyCount * _buyItemPrice).ToString();
			}
			else
			{
				buyStep = 0;
				buyCount = minBuyCount;
				buyCount += buyStep;
				_buyNum.text = buyCount.ToString();
				_diamondNum.text = (buyCount * _buyItemPrice).ToString();
			}
		}

		public void OnBtnSubPress()
		{
			InvokeRepeating("AutoSendSub", 0.1f, 0.2f);
		}

		public void OnBtnSubPressCancel()
		{
			CancelInvoke("AutoSendSub");
			buyStep = 0;
		}

		public void OnBtnSubPressUp()
		{
			CancelInvoke("AutoSendSub");
			buyStep = 0;
		}

		private void AutoSendSub()
		{
			buyStep++;
			// This mirrors AutoBuyAdd with growing steps downward; once the next step would land
			// at 1 or lower, the count jumps to the cap minus one and the step restarts from 1.
			if (buyCount - buyStep > minBuyCount)
			{
				buyCount -= buyStep;
				_buyNum.text = buyCount.ToString();
				_diamondNum.text = (buyCount * _buyItemPrice).ToString();
			}
			else
			{
				buyStep = 1;
				buyCount = maxBuyCount;
				buyCount -= buyStep;
				_buyNum.text = buyCount.ToString();
				_diamondNum.text = (buyCount * _buyItemPrice).ToString();
			}
		}
	}
}
