using System.Collections.Generic;

namespace Fish
{
    /// <summary>Mail list snapshot (message_list, message_read).</summary>
    public class MsgMail
    {
        public List<Item> messages;

        /// <summary>One mail; rewards are its attachments by server name ("chip", "item:13106", ...).</summary>
        public class Item
        {
            public int id;
            public string title;
            public string content;
            public int time;
            public bool read;
            public Dictionary<string, int> rewards;
        }
    }

    /// <summary>Claimed mail attachments (message_receive).</summary>
    public class MsgMailReceive
    {
        public List<MsgGiftItem> msgGiftItems;
    }
}
