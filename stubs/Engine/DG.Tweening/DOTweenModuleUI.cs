// Stand-in for DOTween's UI module: tweens of a RectTransform started by a call on it.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.anchoredPosition.x;
                return t => target.anchoredPosition = new Vector2(from + (endValue - from) * t, target.anchoredPosition.y);
            });
        }
    }
}
