using System;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// One receiver of TouchEngine's touches, points in UI units. onTouchBegin returns whether the
    /// listener takes the touch (one without onTouchBegin always does); only a taken touch brings
    /// its moves, its end and onClick on release. A swallowing listener keeps a touch it takes
    /// from the listeners after it; a disabled one gets nothing.
    /// </summary>
    public class TouchListener
    {
        public bool enable = true;
        public bool swallow;
        public Func<Vector2, bool> onTouchBegin;
        public Action<Vector2> onTouchMove;
        public Action<Vector2> onTouchEnd;
        public Action<Vector2> onClick;
    }
}
