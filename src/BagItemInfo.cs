using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// One bag entry as item_list sends it: the client item id, how many are owned (0 or less:
    /// none, the entry still offers to buy), the expiry timestamp (0: never), the icon in
    /// atlas_icon, a special text that replaces the description when not empty, and the actions
    /// its buttons offer ("buy", "sell", "use" names, ...).
    /// </summary>
    public class BagItemInfo
    {
        public int itemId;
        public int count;
        public int expires;
        public string icon = "";
        public string special = "";
        public List<string> actions = new List<string>();
    }
}
