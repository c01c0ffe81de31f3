/*
 * Asks the server for growth-gift info and opens its popup.
 */
using UnityEngine;

namespace Fish
{
	public class GrowthGiftBtn : MonoBehaviour
	{
		public void OnBtnGrowthGift()
		{
			NetSender.SendFishMsg("growth_gift", "info");
			Popup.Show("ui_growth_gift", "growth_gift");
		}
	}
}
