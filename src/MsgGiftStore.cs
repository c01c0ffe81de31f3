using System.Collections.Generic;

namespace Fish
{
    /// <summary>game_get_gift_store: the gift store's packages.</summary>
    public class MsgGiftStore
    {
        public List<Package> packages;

        /// <summary>One package on the shelf.</summary>
        public class Package
        {
            public string prodId;
            public bool soldOut;
            public string limit_type;
            public string title;
            public int addition;
            public string icon;
            public string desc;
            public string tips;
            public int tipsType;
            public List<Item> items;
            public string value;
            public int countdown;
            public int price;
        }

        /// <summary>One item of a package.</summary>
        public class Item
        {
            public string icon;
            public string count;
        }
    }

    /// <summary>game_gift_store_free_get: a free gift store package claimed.</summary>
    public class MsgGiftStoreReward
    {
        public int code;
        public List<MsgGiftItem> rewards;
    }
}
