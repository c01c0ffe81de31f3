using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The task view of a game room (prize matches): SceneGame adds it to the view root when the
    /// scene starts. Nothing of it is called.
    /// </summary>
    public class GameTaskManagerView : MonoBehaviour
    {
    }
}
