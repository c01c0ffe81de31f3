// Stand-in for DOTween's ShortcutExtensions: tweens of a Transform started by a call on it.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    p.x = from + (endValue - from) * t;
                    target.localPosition = p;
                };
            });
        }

        /// <summary>With RotateMode.LocalAxisAdd, turns by endValue (degrees) about the object's own axes.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion from = target.localRotation;
                return t => target.localRotation = from * Quaternion.Euler(endValue * t);
            });
        }

        /// <summary>
        /// Shakes the local position vibrato times, each shake a random offset up to strength on
        /// each axis that fades as the tween goes on, and puts it back where it was at the end.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                int shake = -1;
                Vector3 offset = Vector3.zero;
                return t =>
                {
                    int now = (int)(t * vibrato);
                    if (now != shake)
                    {
                        shake = now;
                        offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * (strength * (1 - t));
                    }
                    target.localPosition = t >= 1 ? from : from + offset;
                };
            }).SetEase(Ease.Linear);
        }
    }
}
