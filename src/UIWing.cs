/*
 * Restarts the wing effect. Each Spine graphic under this object plays start and then loops
 * standby once start ends, and the first Animator found plays Show2.
 */
using Spine.Unity;
using UnityEngine;

namespace Fish
{
	public class UIWing : MonoBehaviour
	{
		public void Loop()
		{
			SkeletonGraphic[] spines = GetComponentsInChildren<SkeletonGraphic>();
			if (spines != null)
			{
				for (int i = 0, l = spines.Length; i < l; ++i)
				{
					spines[i].AnimationState.SetAnimation(0, "start", true);
					spines[i].AnimationState.AddAnimation(0, "standby", true, 0);
				}
			}

			Animator animator = GetComponentInChildren<Animator>();
			if (animator != null)
			{
				animator.Play("Show2");
			}
		}
	}
}
