using System.Collections.Generic;

namespace Fish
{
    /// <summary>The mailbox: the mails of the last message_list or message_read snapshot; each new snapshot raises mail_update.</summary>
    public class Mail
    {
        public static readonly Mail inst = new Mail();

        public List<MsgMail.Item> mails = new List<MsgMail.Item>();

        public void SetMailData(MsgMail msg)
        {
            mails = msg.messages ?? new List<MsgMail.Item>();
            EventCenter.Trigger("mail_update");
        }
    }
}
