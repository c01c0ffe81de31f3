namespace Fish
{
    /// <summary>
    /// What a message box button runs when pressed.
    /// </summary>
    public delegate void MessageCallback();
}
