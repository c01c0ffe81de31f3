using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The camera post effects.
    /// </summary>
    public static class PostEffect
    {
        /// <summary>
        /// The bloom of the effect camera (Camera_EffectBloom): SceneGame turns it on or off, by
        /// enabled, with the graphic quality.
        /// </summary>
        public class CameraBloom : MonoBehaviour
        {
        }
    }
}
