using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Frame-rate measure. fps2 is the average frames per second of the player loop since it was
    /// last read (since the start, the first time); read again within the same moment, it repeats
    /// the last figure.
    /// </summary>
    public static class FPS
    {
        private static int lastFrame;
        private static float lastTime;
        private static float last;

        public static float fps2
        {
            get
            {
                float seconds = Time.unscaledTime - lastTime;
                if (seconds > 0)
                {
                    last = (Time.frameCount - lastFrame) / seconds;
                    lastFrame = Time.frameCount;
                    lastTime = Time.unscaledTime;
                }
                return last;
            }
        }
    }
}
