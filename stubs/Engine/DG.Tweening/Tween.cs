// Stand-in for DOTween's Tween: a value animated over time on the player loop. After its delay it
// takes its start value, eases towards the end over its duration, then calls onComplete. A tween
// whose target is destroyed is dropped, as DOTween's safe mode does.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public abstract class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();

        public TweenCallback onComplete;
        internal float delay;
        internal Ease easeType = Ease.OutQuad;
        private readonly Object target;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float elapsed;

        static Tween()
        {
            PlayerLoop.afterUpdate += Tick;
        }

        /// <summary>begin takes the start value and gives what to set at an eased progress from 0 to 1.</summary>
        internal Tween(Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            running.Add(this);
        }

        private static void Tick(float dt)
        {
            foreach (Tween tween in running.ToArray())
            {
                try
                {
                    tween.Advance(dt);
                }
                catch (Exception e)
                {
                    running.Remove(tween);
                    Debug.LogException(e);
                }
            }
        }

        private void Advance(float dt)
        {
            if (!target)
            {
                running.Remove(this);
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
            {
                return;
            }
            if (apply == null)
            {
                apply = begin();
            }
            float t = duration > 0 ? Math.Min(1, (elapsed - delay) / duration) : 1;
            apply(easeType == Ease.OutQuad ? t * (2 - t) : t);
            if (t >= 1)
            {
                running.Remove(this);
                onComplete?.Invoke();
            }
        }
    }
}
