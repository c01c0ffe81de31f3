// Stand-in for DOTween's Tweener: the tween of one value that the shortcut methods (DOLocalMoveX,
// DOAnchorPosX, ...) return.
using System;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin)
        {
        }
    }
}
