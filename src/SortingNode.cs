using UnityEngine;

/// <summary>
/// Marks a popup (or a renderer in one) for SortingNodeManager, which gives it a sorting order
/// above what precedes it in the canvas; needTouch asks for a raycaster so the lifted popup still
/// takes clicks. Enabling a node asks the manager for a new pass.
/// </summary>
public class SortingNode : MonoBehaviour
{
    public bool needTouch;

    private void OnEnable()
    {
        SortingNodeManager.needSorting = true;
    }
}
