using UnityEngine;

namespace Fish
{
    public class ArenaBulletUseUp : MonoBehaviour
    {
        private void Start()
        {
            // Three seconds after it starts, the object destroys itself.
            Destroy(gameObject, 3);
        }

    }
}
