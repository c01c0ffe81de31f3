/*
 * Shop message shapes. The first three are filled by Newtonsoft when NetCenter converts their
 * messages by name. MsgShopThemeAddition instead reads a raw JObject, since NetCenter maps
 * game_get_privilege_add_ratio_info to JObject and hands it over unconverted, and it accepts both
 * a wrapped and an unwrapped payload.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>game_prod_list: the shop's product lists.</summary>
    public class MsgStoreConfigFishUpdate
    {
        public List<StoreMedal> medalShopList;
        public List<StoreChip> chipShopLists;
        public List<StoreDiamond> diamondShopLists;
        /// <summary>
        /// The JSON key must be couchShopLists for this list to fill; under any other key it stays
        /// null.
        /// </summary>
        public List<StoreConch> couchShopLists;

        public class StoreMedal
        {
            public string id;
        }

        public class StoreChip
        {
            public string id;
            public int innerId;
            public int buyTimes;
            public int prstTimes;
            public float addition;
        }

        public class StoreDiamond
        {
            public string id;
            public int innerId;
            public int buyTimes;
            public int prstTimes;
        }

        public class StoreConch
        {
            public string id;
            public int innerId;
        }
    }

    /// <summary>store_fish_order_transaction: an order was placed (or refused).</summary>
    public class MsgStoreFishOrderTransaction
    {
        public int code;
        public string prodId;
        public string orderId;
        /// <summary>
        /// Numeric JSON keys are parsed into ints; a non-numeric key makes the conversion of the
        /// whole message throw.
        /// </summary>
        public Dictionary<int, string> errorInfo;
    }

    /// <summary>store_fish_buy: a product bought with in-game currency was delivered.</summary>
    public class MsgStoreFishBuy
    {
        public int code;
        public string prodId;
        public int chip;
        public Dictionary<string, int> content2;
        public MsgArtifactAddition artifactAddition;
    }

    /// <summary>game_get_privilege_add_ratio_info: shop bonuses, made by Handler from the raw message.</summary>
    public class MsgShopThemeAddition
    {
        public int addition;
        public Dictionary<string, Item> items;

        public MsgShopThemeAddition() { }

        /// <summary>Reads "result": addition from privilege_add_ratio, items (by product id) from items.</summary>
        public MsgShopThemeAddition(JObject jobj)
        {
            // Falls back to the top-level object when "result" is missing or isn't an object, so
            // both {"result":{...}} and a bare payload are read the same way.
            JObject result = jobj["result"] as JObject ?? jobj;
            // A missing or null ratio gives 0, while a value that can't become an int throws.
            addition = (int?)result["privilege_add_ratio"] ?? 0;
            // Never null afterwards, so callers can index items without a null check.
            items = result["items"]?.ToObject<Dictionary<string, Item>>() ?? new Dictionary<string, Item>();
        }

        public class Item
        {
            public string itemIcon;
            public string itemCount;
        }
    }
}
