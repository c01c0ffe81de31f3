/*
 * A one-shot flash placed at pt that grows, then shrinks and fades together, then removes its own
 * GameObject.
 */
using DG.Tweening;
using UnityEngine;

namespace Fish
{
	public class GameEffectExplodeFlash: MonoBehaviour
	{
        /// <summary>
        /// Set this before Start runs, because Start reads it once.
        /// </summary>
        public Vector2 pt;
		void Start()
		{
            transform.localPosition = pt;
            gameObject.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.1f, 1.5f, 1.5f, 1),
                GAction.Spawn(
                    GAction.ScaleTo(0.16666667f, 0.1f, 0.1f, 1),
                    GAction.FadeTo(0.16666667f, 0)
                    ),
                GAction.RemoveSelf()
                ));
		}
	}
}
