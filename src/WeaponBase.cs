using UnityEngine;

namespace Fish
{
    /// <summary>The script of a cannon prefab (ui_weapon's cannon_&lt;id&gt;), which the wing view shows.</summary>
    public class WeaponBase : MonoBehaviour
    {
    }
}
