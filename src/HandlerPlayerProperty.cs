using System;
using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The gold, diamonds, conch and items the player is shown. A gain that an effect brings in
    /// is registered first and applied when the effect raises event_add_property with its id, or
    /// after its delay at the latest. Changes raise gold_info_change and diamond_info_change
    /// (user id, new value, as longs) and item_info_chg (item id, new count; none when all
    /// items are replaced).
    /// </summary>
    public class HandlerPlayerProperty
    {
        private const int ITEM_GOLD = 101;
        private const int ITEM_DIAMOND = 102;

        /// <summary>A registered gain not applied yet, and the timer that applies it.</summary>
        private sealed class PendingChange
        {
            public long count;
            public int itemId;
            public Action<object> timer;
        }

        public static readonly HandlerPlayerProperty inst = new HandlerPlayerProperty();

        public long gold;
        public long diamond;
        public long conch;

        private readonly Dictionary<int, int> items = new Dictionary<int, int>();
        private readonly Dictionary<int, PendingChange> pending = new Dictionary<int, PendingChange>();
        private int lastEvtId;

        private HandlerPlayerProperty()
        {
            EventCenter.Listen(PropertyEvents.event_add_property, OnEventAddProperty);
        }

        /// <summary>Takes the counts of user_info.</summary>
        public void SetPlayerData(MsgUserInfo msg)
        {
            MsgUserInfo.Udata u = msg.udata;
            if (u == null)
            {
                return;
            }
            gold = u.chip;
            diamond = u.diamond;
            conch = u.conch;
            items.Clear();
            if (u.items != null)
            {
                foreach (KeyValuePair<int, int> item in u.items)
                {
                    items[item.Key] = item.Value;
                }
            }
            EventCenter.Trigger("gold_info_change", Me.userId, gold);
            EventCenter.Trigger("diamond_info_change", Me.userId, diamond);
            EventCenter.Trigger("item_info_chg");
        }

        /// <summary>Asks the server for the user's data again; user_info answers.</summary>
        public void SyncUserData()
        {
            NetSender.SendHallMsg("user_info");
        }

        public void AddGold(long value)
        {
            gold += value;
            EventCenter.Trigger("gold_info_change", Me.userId, gold);
        }

        public void SubtractGold(long value)
        {
            AddGold(-value);
        }

        public void AddDiamond(long value)
        {
            diamond += value;
            EventCenter.Trigger("diamond_info_change", Me.userId, diamond);
        }

        public void SubtractDiamond(long value)
        {
            AddDiamond(-value);
        }

        public void AddConch(long value)
        {
            conch += value;
        }

        public void SubtractConch(long value)
        {
            conch -= value;
        }

        public int GetItemCount(int itemId)
        {
            items.TryGetValue(itemId, out int count);
            return count;
        }

        /// <summary>Adds to an item's count (never below 0).</summary>
        private void AddItem(int itemId, int count)
        {
            int now = Math.Max(0, GetItemCount(itemId) + count);
            items[itemId] = now;
            EventCenter.Trigger("item_info_chg", itemId, now);
        }

        public void SubtractItem(int itemId, int count)
        {
            AddItem(itemId, -count);
        }

        /// <summary>
        /// Registers a change of count of item itemId (101 gold, 102 diamonds, else a bag item),
        /// applied by event_add_property with the returned id or after delay seconds; a delay of 0
        /// or less applies it now.
        /// </summary>
        public int RegisterPropertyEvent(float delay, long count, int itemId)
        {
            int evtId = ++lastEvtId;
            if (delay <= 0f)
            {
                Apply(count, itemId);
                return evtId;
            }
            PendingChange change = new PendingChange { count = count, itemId = itemId };
            change.timer = arg => ApplyPending(evtId);
            pending[evtId] = change;
            Timers.inst.Add(delay, 0, change.timer);
            return evtId;
        }

        /// <summary>Drops the registered changes that are not applied yet.</summary>
        public void ClearEvtList()
        {
            foreach (PendingChange change in pending.Values)
            {
                Timers.inst.Remove(change.timer);
            }
            pending.Clear();
        }

        private void OnEventAddProperty(object[] arr)
        {
            ApplyPending((int)arr[0]);
        }

        private void ApplyPending(int evtId)
        {
            if (!pending.TryGetValue(evtId, out PendingChange change))
            {
                return;
            }
            pending.Remove(evtId);
            Timers.inst.Remove(change.timer);
            Apply(change.count, change.itemId);
        }

        private void Apply(long count, int itemId)
        {
            if (itemId == ITEM_GOLD)
            {
                AddGold(count);
            }
            else if (itemId == ITEM_DIAMOND)
            {
                AddDiamond(count);
            }
            else
            {
                AddItem(itemId, (int)count);
            }
        }
    }
}
