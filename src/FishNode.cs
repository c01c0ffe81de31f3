using UnityEngine;

namespace Fish
{
    /// <summary>
    /// A body part of a fish model (FishView.nodes): a circle that bullets and taps hit, centred
    /// center (view units) off the part's own position, size across; size also scales the
    /// effects played on the part.
    /// </summary>
    public class FishNode : MonoBehaviour
    {
        public Vector3 center;
        public float size;
    }
}
