/*
 * Fish view that adds nothing to the FishView base behaviour.
 */
using UnityEngine;

namespace Fish
{
	public class FishView1503 : FishView
	{
	}
}
