namespace Fish
{
    /// <summary>Game rooms, sent after login (room_list).</summary>
    public class MsgRoomList
    {
    }

    /// <summary>Quick start result (quick_start).</summary>
    public class MsgQuickStart
    {
        public int reason;
    }
}
