using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The "boss coming" warning: the prefab plays its own animation; the warning removes itself
    /// once it has played.
    /// </summary>
    public class GameEffectBossComing : MonoBehaviour
    {
        private const float SHOW_TIME = 4f;

        private void Start()
        {
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(SHOW_TIME),
                GAction.RemoveSelf()
            ));
        }
    }
}
