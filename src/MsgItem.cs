using System.Collections.Generic;

namespace Fish
{
    /// <summary>item_list: the bag's entries, in the order the bag shows them.</summary>
    public class MsgItemList
    {
        public List<BagItemInfo> items;
    }

    /// <summary>game_get_artifact_info: the artifacts and their bonuses.</summary>
    public class MsgGetArtifactInfo
    {
        public List<Item> items;

        /// <summary>One artifact.</summary>
        public class Item
        {
            public int itemId;
            public int state;
            public int addition;
        }
    }
}
