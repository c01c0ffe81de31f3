using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The arena stage view of a game room: SceneGame adds it to the view root once the table is
    /// known. Nothing of it is called.
    /// </summary>
    public class ArenaView : MonoBehaviour
    {
    }
}
