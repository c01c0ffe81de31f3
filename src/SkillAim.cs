using System;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The local player's aim of a skill effect (laser, bomb, drill): the next touch is taken and
    /// swallowed, so it fires no bullet, and handed to the effect once; then the aim ends.
    /// </summary>
    public class SkillAim
    {
        private TouchListener listener;

        public void Begin(Action<Vector2> onAim)
        {
            listener = new TouchListener();
            listener.swallow = true;
            listener.onTouchBegin = ptUI =>
            {
                End();
                onAim(ptUI);
                return true;
            };
            TouchEngine.Add(listener);
        }

        public void End()
        {
            if (listener != null)
            {
                TouchEngine.Remove(listener);
                listener = null;
            }
        }
    }
}
