/*
 * Fish view that only adds two Transform references, lightTran and rootTran.
 */
using UnityEngine;

namespace Fish
{
	public class FishView1505 : FishView
	{
		public Transform lightTran;
		public Transform rootTran;
	}
}
