/*
 * Field-only shapes for sharing. Each gift item in the reward registers a property event when
 * constructed.
 */
using System.Collections.Generic;
namespace Fish
{
    /// <summary>get_share_info_get: what to share.</summary>
    public class MsgGetShareInfo
    {
        public int code;
        public int bossId;
        public string title;
        public string contents;
        public string url;
        public string share_res_type;
    }

    /// <summary>get_share_info_share_complete_reward: the share reward.</summary>
    public class MsgGetShareReward
    {
        public int code;
        public List<MsgGiftItem> giftItems;
    }
}
