using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The birthday gift view of a game room (countdown and claim): SceneGame adds it to the view
    /// root once the table is known. Nothing of it is called.
    /// </summary>
    public class BenefitView : MonoBehaviour
    {
    }
}
