using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The "golden pig is coming" banner of a game room: it plays its animation and goes after
    /// three seconds.
    /// </summary>
    public class GoldenPigComing : MonoBehaviour
    {
        private void Start()
        {
            Destroy(gameObject, 3f);
        }
    }
}
