/*
 * Re-sorts popups on request. When needSorting is set, the next LateUpdate clears it and walks the
 * hierarchy under the object named Canvas depth first, handing out sorting orders from 1 upward.
 * SortingNode objects get the Popup layer, or MessageBox when named message_box, through their
 * Renderer or an override Canvas. Particle systems below a sorting node take the next order, so
 * they draw above the popup holding them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// 改变弹窗的排序信息，确保弹窗的显示正确
public class SortingNodeManager : MonoBehaviour
{
    /// <summary>
    /// Static request flag: one sort pass runs per LateUpdate that finds it set, however often it
    /// was set before.
    /// </summary>
    public static bool needSorting = false;

    int sortingOrder;

    void LateUpdate()
    {
        if (! needSorting)
            return;
        needSorting = false;

        sortingOrder = 1;
        Transform canvas = GameObject.Find("Canvas").transform;
        Traversal(canvas);
    }

    /// <summary>
    /// Records whether each ancestor of the node being handled is a SortingNode; Handle runs before
    /// the push, so a node's own flag is never included.
    /// </summary>
    Stack<bool> hierarchy = new Stack<bool>();

    void Traversal(Transform root)
    {
        bool isSortingNode = Handle(ref root);
        hierarchy.Push(isSortingNode);

        int childCount = root.childCount;
        for (int i = 0; i < childCount; ++i)
            Traversal(root.GetChild(i));

        hierarchy.Pop();
    }

    bool Handle(ref Transform child)
    {
        // 修改排序信息
        SortingNode node = child.GetComponent<SortingNode>();
        if (node == null)
        {
            if (hierarchy.Contains(true))
            {
                ParticleSystem ps = child.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    Renderer r = child.GetComponent<Renderer>();
                    r.sortingLayerName = "Popup";
                    r.sortingOrder = sortingOrder++;
                }
            }
            return false;
        }

        Renderer render = node.GetComponent<Renderer>();
        if (render != null)     // 是渲染物体（需要有Sorting Layer属性）
        {
            render.sortingLayerName = "Popup";
            render.sortingOrder = sortingOrder++;
            return true;
        }

        Canvas canvas = node.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = node.gameObject.AddComponent<Canvas>();
            child = node.transform;
        }
        canvas.overrideSorting = true;
        if (node.name == "message_box")
            canvas.sortingLayerName = "MessageBox";
        else
            canvas.sortingLayerName = "Popup";
        canvas.sortingOrder = sortingOrder++;
        // 确保弹出来的界面可以响应
        if (node.needTouch && node.GetComponent<GraphicRaycaster>() == null)
            node.gameObject.AddComponent<GraphicRaycaster>();
        return true;
    }
}
