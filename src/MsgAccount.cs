using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// chg: a change of a user's data; ud holds the changed values, named as in user_info's udata
    /// (chip, diamond, exp, level, vipLevel, vipExp, vipExpNext).
    /// </summary>
    public class MsgChg
    {
        public long userId;
        public JObject ud;
    }

    /// <summary>The real-name check answer of the SDK (event check_useridentify_success), read from its JSON object.</summary>
    public class MsgCheckIdentify
    {
        public bool verified;
        public int age;
        public int nextCheckTime;
        public int remaining_time;
        public int charge_limited_code;
        public int login_limited_code;

        public MsgCheckIdentify() { }

        public MsgCheckIdentify(JObject jobj)
        {
            if (jobj != null)
            {
                JsonSerializer.CreateDefault().Populate(jobj.CreateReader(), this);
            }
        }
    }

    /// <summary>game_certificationReward and game_bindPhoneReward: the reward for real-name or phone binding, told apart by action.</summary>
    public class MsgCertificationReward
    {
        public string action;
        public int code;
        public List<MsgGiftItem> giftItems;
    }

    /// <summary>user_fishExCode: result of redeeming a gift code; 0 success, 1 wrong code, else used.</summary>
    public class MsgCodeGift
    {
        public int code;
        public List<MsgGiftItem> giftItems;
    }
}
