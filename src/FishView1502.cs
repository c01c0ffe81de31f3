/*
 * Fish view whose Init starts the move animation at a normalized time equal to the fraction of the
 * path's total duration elapsed since entry.
 */
using UnityEngine;

namespace Fish
{
	public class FishView1502 : FishView
	{
		public override void Init(int fishResId, int fishId, double enterTime, double frozenTime, int pathId)
		{
			base.Init(fishResId, fishId, enterTime, frozenTime, pathId);

			float curTime = (float)Utils.GetServerTimeElapse(frozenTime);
			Path path = Path.Get(pathId);
			// The path's last time value is taken as its total duration.
			double pathDuration = path.times[path.times.Count - 1];
			float normalizedTime = (float)((curTime - enterTime) / pathDuration);
			animatorBone.Play("move", 0, normalizedTime);
		}
	}
}
