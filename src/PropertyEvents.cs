namespace Fish
{
    /// <summary>
    /// Event names of the player's property changes: event_add_property carries the id that
    /// RegisterPropertyEvent returned, to apply that pending change now.
    /// </summary>
    public static class PropertyEvents
    {
        public const string event_add_property = "event_add_property";
    }
}
