using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Hands the game's touches (the first finger, or the left mouse button) to the TouchListeners
    /// added, the last added first, so a listener set up over the game (a guide, an open menu)
    /// sees a touch before the firing underneath. Listeners added or removed during a touch take
    /// effect at once.
    /// </summary>
    public class TouchEngine : MonoBehaviour
    {
        private static readonly List<TouchListener> listeners = new List<TouchListener>();
        private static readonly List<TouchListener> holders = new List<TouchListener>();
        private static TouchEngine pump;
        private Vector2 lastPt;

        public static void Add(TouchListener listener)
        {
            if (pump == null)
            {
                GameObject go = new GameObject("TouchEngine");
                DontDestroyOnLoad(go);
                pump = go.AddComponent<TouchEngine>();
            }
            listeners.Add(listener);
        }

        public static void Remove(TouchListener listener)
        {
            listeners.Remove(listener);
            holders.Remove(listener);
        }

        private void Update()
        {
            Vector2 pt = Position.Screen2UI(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                holders.Clear();
                TouchListener[] order = listeners.ToArray();
                for (int i = order.Length - 1; i >= 0; i--)
                {
                    TouchListener l = order[i];
                    if (listeners.Contains(l) && l.enable && (l.onTouchBegin == null || l.onTouchBegin(pt)))
                    {
                        holders.Add(l);
                        if (l.swallow)
                        {
                            break;
                        }
                    }
                }
            }
            else if (Input.GetMouseButton(0) && pt != lastPt)
            {
                ForHolders(l => l.onTouchMove?.Invoke(pt));
            }
            if (Input.GetMouseButtonUp(0))
            {
                ForHolders(l =>
                {
                    l.onTouchEnd?.Invoke(pt);
                    l.onClick?.Invoke(pt);
                });
                holders.Clear();
            }
            lastPt = pt;
        }

        /// <summary>Calls each enabled listener that holds the touch and is still registered.</summary>
        private static void ForHolders(Action<TouchListener> call)
        {
            foreach (TouchListener l in holders.ToArray())
            {
                if (holders.Contains(l) && l.enable)
                {
                    call(l);
                }
            }
        }
    }
}
