/*
 * Fish view whose Init starts the Walk animation at a normalized time equal to the fraction of the
 * path's total duration elapsed since the fish entered.
 */
using UnityEngine;

namespace Fish
{
	public class FishView1501 : FishView
	{
		public override void Init(int fishResId, int fishId, double enterTime, double frozenTime, int pathId)
		{
			base.Init(fishResId, fishId, enterTime, frozenTime, pathId);

			float curTime = (float)Utils.GetServerTimeElapse(frozenTime);
			Path path = Path.Get(pathId);
			double pathDuration = path.times[path.times.Count - 1];
			// Path 60 seconds long, entered at 10, now 25: (25 - 10) / 60 = 0.25, so Walk starts a
			// quarter in.
			float normalizedTime = (float)((curTime - enterTime) / pathDuration);
			animatorBone.Play("Walk", 0, normalizedTime);
		}
	}
}
