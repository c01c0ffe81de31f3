namespace Fish
{
    /// <summary>Mail list snapshot (message_list, message_read).</summary>
    public class MsgMail
    {
    }

    /// <summary>Claimed mail attachments (message_receive).</summary>
    public class MsgMailReceive
    {
    }
}
