/*
 * Fish view that starts its move animation at the fraction of its path already elapsed on Init. It
 * also stops or resumes a separate effect animator along with the base freeze and unfreeze.
 */
using UnityEngine;

namespace Fish
{
	public class FishView1508 : FishView
	{
		public Animator effectAnimator;

		public override void Init(int fishResId, int fishId, double enterTime, double frozenTime, int pathId)
		{
			base.Init(fishResId, fishId, enterTime, frozenTime, pathId);

			float curTime = (float)Utils.GetServerTimeElapse(frozenTime);
			Path path = Path.Get(pathId);
			double pathDuration = path.times[path.times.Count - 1];
			float normalizedTime = (float)((curTime - enterTime) / pathDuration);
			animatorBone.Play("move", 0, normalizedTime);
		}

		public override void Freeze()
		{
			base.Freeze();
			// Speed 0 holds the effect animator on its current frame, and Unfreeze sets it back to
			// 1.
			effectAnimator.speed = 0;
		}

		public override void Unfreeze()
		{
			base.Unfreeze();
			effectAnimator.speed = 1;
		}
	}
}
