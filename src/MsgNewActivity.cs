namespace Fish
{
    /// <summary>Lobby activity list update (new_activity_update).</summary>
    public class MsgNewActivityUpdate
    {
    }
}
