// Stand-in for the UniWebView plug-in's edge a web view slides in from when shown.
public enum UniWebViewTransitionEdge
{
    None = 0,
    Top,
    Left,
    Bottom,
    Right,
}
