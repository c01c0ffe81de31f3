using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The treasure task (hourglass) view of a game room: SceneGame adds it to the view root once
    /// the table is known. Nothing of it is called.
    /// </summary>
    public class TreasureTaskView : MonoBehaviour
    {
    }
}
