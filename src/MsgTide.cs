namespace Fish
{
    /// <summary>tide_warning: a fish tide is coming.</summary>
    public class MsgTideWarning
    {
    }

    /// <summary>tide_clear: the table is cleared for a fish tide.</summary>
    public class MsgTideClear
    {
    }

    /// <summary>tide_start: a fish tide starts.</summary>
    public class MsgTideStart
    {
    }
}
