// Stand-in for the UniWebView plug-in's web view component: it records the URL loaded, whether it is
// shown and the frame it takes from its reference RectTransform; nothing is drawn. The native close
// button (InternalOnShouldClose, reachable by SendMessage) asks OnShouldClose and removes the view
// when it agrees.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event ShouldCloseDelegate OnShouldClose;

    public RectTransform ReferenceRectTransform { get; set; }

    public Rect Frame { get; set; }

    public string Url { get; private set; }

    /// <summary>Not the plug-in's: whether Show was called.</summary>
    public bool shown { get; private set; }

    public void UpdateFrame()
    {
        if (ReferenceRectTransform != null)
        {
            Frame = ReferenceRectTransform.rect;
        }
    }

    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        Url = url;
    }

    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        shown = true;
        completionHandler?.Invoke();
        return true;
    }

    internal void InternalOnShouldClose()
    {
        if (OnShouldClose == null || OnShouldClose(this))
        {
            Destroy(this);
        }
    }
}
