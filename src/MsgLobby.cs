using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>user_hallNotice: the lobby notice address.</summary>
    public class MsgLobbyNotice
    {
        public string notice;
    }

    /// <summary>cmtb_match_info: the lobby's room tournament list.</summary>
    public class MsgLobbyMatchInfo
    {
        public List<JToken> info;
    }

    /// <summary>game_update_lottery_types: the current lottery type.</summary>
    public class MsgLotteryTypes
    {
        public string lotteryType;
    }

    /// <summary>logout: the server forces a logout.</summary>
    public class MsgLogout
    {
        public int reason;
        public string info;
        public bool isReload;
    }
}
