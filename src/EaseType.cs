namespace Fish
{
    /// <summary>
    /// Easing curves of a GAction: how its progress (0 to 1 over its duration) is bent before it is
    /// applied. Linear, the default, leaves it as it is.
    /// </summary>
    public enum EaseType
    {
        Linear,
        QuadIn,
        QuadOut,
        CubicOut,
        SineOut,
        SineInOut,
    }
}
