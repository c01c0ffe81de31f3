using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>game_grow_up_fund_list: the growth fund state.</summary>
    public class MsgGrowUpUpdate
    {
        public int code;
        public string reason;
        public int isUnlock;
        public JToken gunUpReward;
        public JToken growUpFundReward;
    }

    /// <summary>game_grow_up_fund_get_reward: a claimed growth fund reward.</summary>
    public class MsgGrowUpReward
    {
        public int code;
        public string reason;
        public JToken gunUpReward;
        public JToken growUpFundReward;
        public List<Reward> rewardList;

        /// <summary>One reward, by item name.</summary>
        public class Reward
        {
            public string name;
            public int count;
        }
    }

    /// <summary>growth_gift_info: the growth gift packages.</summary>
    public class MsgGrowthGiftInfo
    {
        public List<Package> packages;
        public bool finished;

        /// <summary>One package and its levels (level 0 is the instant reward).</summary>
        public class Package
        {
            public int packageId;
            public string packageName;
            public int price;
            public int value;
            public bool bought;
            public List<Level> levels;
        }

        /// <summary>One level of a package; stat 0 not reached, 1 claimable, 2 claimed.</summary>
        public class Level
        {
            public int levelId;
            public int multiple;
            public int stat;
            /// <summary>Shown, not given: read without the balance change MsgGiftItem's constructor registers.</summary>
            [JsonProperty(ItemConverterType = typeof(ShownGiftItemConverter))]
            public List<MsgGiftItem> items;
        }
    }

    /// <summary>Reads a reward that a window only shows ({"id", "count"}) into a MsgGiftItem.</summary>
    public class ShownGiftItemConverter : JsonConverter<MsgGiftItem>
    {
        public override MsgGiftItem ReadJson(JsonReader reader, Type objectType, MsgGiftItem existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JObject item = JObject.Load(reader);
            MsgGiftItem shown = (MsgGiftItem)FormatterServices.GetUninitializedObject(typeof(MsgGiftItem));
            shown._id = (int)item["id"];
            shown._count = (int)item["count"];
            shown._evtId = -1;
            return shown;
        }

        public override void WriteJson(JsonWriter writer, MsgGiftItem value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>growth_gift_buy: result of buying a growth gift.</summary>
    public class MsgGrowthGiftInfoBuy
    {
        public int code;
    }

    /// <summary>growth_gift_get: a claimed growth gift level.</summary>
    public class MsgGrowthGiftInfoGet
    {
        public int code;
        public List<MsgGiftItem> items;
    }
}
