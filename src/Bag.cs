using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// The player's bag: the entries of the last item_list, in the server's order, and their
    /// counts kept up to date by game data and change messages. A new list raises
    /// item_list_recive, a count change bag_item_change.
    /// </summary>
    public class Bag
    {
        public static readonly Bag inst = new Bag();

        /// <summary>The entries shown by the bag window; the list object is kept across updates.</summary>
        public static readonly List<BagItemInfo> itemArr = new List<BagItemInfo>();

        /// <summary>The entry of a client item id, or null when the bag has none.</summary>
        public BagItemInfo GetItemInfoById(int itemId)
        {
            return itemArr.Find(info => info != null && info.itemId == itemId);
        }

        public void SetBagInfo(MsgItemList msg)
        {
            itemArr.Clear();
            if (msg.items != null)
            {
                itemArr.AddRange(msg.items);
            }
            EventCenter.Trigger("item_list_recive");
        }

        /// <summary>The fish game's data carries the item counts (gdata.items).</summary>
        public void SetGameData(MsgGameData msg)
        {
            if (msg.gameId == 28 && msg.gdata != null && msg.gdata.items != null)
            {
                SetCounts(msg.gdata.items);
            }
        }

        /// <summary>A change of the local user may carry new item counts (ud.items).</summary>
        public void ChangeData(MsgChg msg)
        {
            if (msg.userId != Me.userId || msg.ud == null || !(msg.ud["items"] is JObject items))
            {
                return;
            }
            SetCounts(items.ToObject<Dictionary<int, int>>());
        }

        /// <summary>
        /// Sets the counts of the entries it names (client item id: count). An item owned that the
        /// bag has no entry for asks for the whole list again, as only item_list describes it.
        /// </summary>
        private void SetCounts(Dictionary<int, int> counts)
        {
            bool changed = false;
            bool unknown = false;
            foreach (KeyValuePair<int, int> pair in counts)
            {
                BagItemInfo info = GetItemInfoById(pair.Key);
                if (info == null)
                {
                    unknown |= pair.Value > 0;
                }
                else if (info.count != pair.Value)
                {
                    info.count = pair.Value;
                    changed = true;
                }
            }
            if (changed)
            {
                EventCenter.Trigger("bag_item_change");
            }
            if (unknown)
            {
                NetSender.BagInfo();
            }
        }
    }
}
