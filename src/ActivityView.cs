using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The activity window: visible says whether it is shown, so the touch effect also plays over
    /// it during a game.
    /// </summary>
    public class ActivityView : MonoBehaviour
    {
        public static bool visible;

        private void OnEnable()
        {
            visible = true;
        }

        private void OnDisable()
        {
            visible = false;
        }
    }
}
