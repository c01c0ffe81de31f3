using UnityEngine;
using System.Collections.Generic;

namespace Fish
{
	public class FishView1509 : FishView
	{
		/// <summary>
		/// Only a successful catch (reason 3) is handled here; any other reason does nothing, not
		/// even the base death.
		/// </summary>
		public override void Die(int reason, int seatId = 0, List<MsgCommonItem> items = null)
		{
			switch (reason)
			{
				case 3://catch success
				{
					Audio.PlayEffect("golden_pig_talk");
					// The bone animator may have been disabled or slowed, so it is enabled first
					// (enabling resets its parameters) and set back to full speed.
					animatorBone.enabled = true;
					animatorBone.SetInteger("state", 1);
					animatorBone.speed = 1f;
					break;
				}
			}
		}
	}
}
