namespace Fish
{
    /// <summary>cmptt_task_ready/start/finish/rank: a treasure task stage.</summary>
    public class MsgTreasureTask
    {
    }
}
