/*
 * Message shapes for the monthly sign-in, filled by Newtonsoft when NetCenter converts the two
 * sign-in messages by name, plus one record that is built on the client side for each calendar
 * cell.
 */
using System.Collections.Generic;

namespace Fish
{
    /// <summary>month_checkin_fish_update_new: the month's sign-in calendar.</summary>
    public class MsgSiginUpdate
    {
        public int days;
        public int isCheckined;
        public List<string> items;
        public List<int> count;
        public List<int> especial;
        public Dictionary<string, int> doubles;
    }

    /// <summary>month_checkin_fish_checkin_new: today's sign-in result.</summary>
    public class MsgSigninCheckin
    {
        public int code;
        public List<MsgGiftItem> items;
        /// <summary>
        /// Null when the reply has no artifactAddition key.
        /// </summary>
        public MsgArtifactAddition artifactAddition;
    }

    /// <summary>One cell of the sign-in calendar, built by Sign from MsgSiginUpdate (not a message).</summary>
    public class SignInItemDate
    {
        public int itemId;
        public string icon;
        public int count;
        public int special;
        public int double_value;
        public bool received;
        public float scale;

        public SignInItemDate() { }
        /// <summary>
        /// Copies each argument into the field of the same name, while the empty constructor leaves
        /// every field at its default: received false, scale 0, icon null.
        /// </summary>
        public SignInItemDate(int itemId, string icon, int count, int special, int double_value, bool received, float scale)
        {
            this.itemId = itemId;
            this.icon = icon;
            this.count = count;
            this.special = special;
            this.double_value = double_value;
            this.received = received;
            this.scale = scale;
        }
    }
}
