// Stand-in of the game server's bag part: each entry of the item list with its icon, actions
// (the shipped item table's) and expiry; buying with diamonds (the item's price, its VIP level,
// its most owned), the crystals that bonus fish and bosses drop, selling for chips, resolving
// ten crystals into spar, making a super nuke of ten nukes, unlocking a rare gun with its item
// and raising its tier, opening a laser box or a wing box, and exchanging a phone card, each
// answered from and kept in the user's state; a change of counts or balance is told by chg before
// the answer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Bag
    {
        /// <summary>The VIP level that buying an item needs (fury, nuke, super nuke, guild horn).</summary>
        private static readonly Dictionary<int, int> vipToBuy = new Dictionary<int, int> { { 3104, 3 }, { 3110, 2 }, { 3126, 5 }, { 3135, 4 } };

        /// <summary>What a laser box holds: a laser and chips.</summary>
        private const int BoxLaser = 3106;
        private const int BoxChips = 1000;

        /// <summary>The spar that ten crystals resolve into.</summary>
        private const int Spar = 3115;

        /// <summary>The first of the four crystals, and how many a bonus fish (ct_fish type 2) and a boss (3) drop.</summary>
        private const int Crystal = 3111;
        private static readonly Dictionary<string, int> crystalDrops = new Dictionary<string, int> { { "2", 1 }, { "3", 5 } };
        private static readonly Random random = new Random();

        public static void Register(GameServer server)
        {
            server.On("item_fish_buy", Buy);
            server.On("item_fish_recycle", Sell);
            server.On("item_crystalResolve", (session, request) =>
            {
                int item = (int)request["itemId"] - 10000;
                bool done = Take(session.User, item, 10);
                if (done)
                {
                    Give(session.User, Spar, 1);
                    Changed(session);
                }
                session.Send("crystalResolve", new JsonObject { ["reason"] = done ? 0 : 1, ["spar"] = done ? 1 : 0 });
            });
            server.On("user_synthetic_bomb", (session, request) =>
            {
                bool done = Take(session.User, 3110, 10);
                if (done)
                {
                    Give(session.User, 3126, 1);
                }
                session.Send("user_synthetic_bomb", new JsonObject { ["result"] = new JsonObject { ["code"] = done ? 0 : 1 } });
            });
            server.On("game_batteryItemUse", (session, request) =>
            {
                int item = ItemOf((int)request["itemId"]);
                int gun = int.Parse(Table.Column("ct_item", item.ToString(), 2));
                UserState user = session.User;
                int code;
                lock (user)
                {
                    code = user.RareGuns.ContainsKey(gun) ? 2 : Take(user, item, 1) ? 0 : 1;
                    if (code == 0)
                    {
                        user.RareGuns[gun] = 0;
                    }
                }
                Changed(session);
                session.Send("game_batteryItemUse", new JsonObject { ["code"] = code });
            });
            server.On("game_deal_new_battery_level_up", (session, request) =>
            {
                int gun = (int)request["rareGunId"];
                UserState user = session.User;
                int code;
                lock (user)
                {
                    code = !user.RareGuns.TryGetValue(gun, out int tier) ? 1 : tier > 0 ? 2 : Take(user, (int)request["itemId"], 1) ? 0 : 4;
                    if (code == 0)
                    {
                        user.RareGuns[gun] = 1;
                    }
                }
                Changed(session);
                session.Send("game_deal_new_battery_level_up", new JsonObject { ["userId"] = user.UserId, ["code"] = code, ["rareGunId"] = gun });
            });
            server.On("game_user_laser_box", (session, request) =>
            {
                bool done = Take(session.User, (int)request["itemId"], 1);
                if (done)
                {
                    Give(session.User, BoxLaser, 1);
                    lock (session.User)
                    {
                        session.User.Gold += BoxChips;
                    }
                    Changed(session);
                }
                session.Send("game_user_laser_box", new JsonObject
                {
                    ["code"] = done ? 0 : 1,
                    ["gameId"] = 9999,
                    ["action"] = "user_laser_box",
                    ["reward"] = new JsonArray(
                        new JsonObject { ["name"] = "item:1" + BoxLaser, ["count"] = 1 },
                        new JsonObject { ["name"] = "user:chip", ["count"] = BoxChips }),
                });
            });
            server.On("game_use_wing_box", (session, request) =>
            {
                int item = (int)request["itemId"] - 10000;
                int wing = int.Parse(Table.Column("ct_item", item.ToString(), 2));
                UserState user = session.User;
                bool done;
                lock (user)
                {
                    done = !user.Wings.ContainsKey(wing) && Take(user, item, 1);
                    if (done)
                    {
                        user.Wings[wing] = Wings.Forever;
                    }
                }
                if (done)
                {
                    Changed(session);
                    session.Send("game_update_wing_info", Wings.Info(user));
                }
                session.Send("game_use_wing_box", new JsonObject { ["result"] = new JsonObject { ["code"] = done ? 0 : 1 } });
            });
            server.On("item_fish_exchange", (session, request) =>
            {
                bool done = Take(session.User, ItemOf((int)request["itemId"]), 1);
                if (done)
                {
                    Changed(session);
                }
                session.Send("item_fish_exchange", new JsonObject { ["code"] = done ? 0 : 1, ["userId"] = session.User.UserId });
            });
        }

        /// <summary>One entry of the item list: the count owned, its expiry (0: never), icon and actions.</summary>
        public static JsonObject Entry(UserState user, int item, int count)
        {
            string actions = Table.Column("ct_item", item.ToString(), 9);
            return new JsonObject
            {
                ["itemId"] = item,
                ["count"] = count,
                ["expires"] = user.ItemExpires.GetValueOrDefault(item),
                ["icon"] = Table.Column("ct_item", item.ToString(), 5),
                ["actions"] = new JsonArray(actions.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(a => (JsonNode)a).ToArray()),
            };
        }

        /// <summary>Tells the client the user's balance and item counts.</summary>
        public static void Changed(Session session)
        {
            UserState user = session.User;
            lock (user)
            {
                session.Send("chg", new JsonObject
                {
                    ["userId"] = user.UserId,
                    ["ud"] = new JsonObject { ["chip"] = user.Gold, ["diamond"] = user.Diamond, ["items"] = user.ItemsJson() },
                });
            }
        }

        /// <summary>Codes: 0 bought, 1 too few diamonds, 2 VIP too low, 3 no such item, 4 not for sale.</summary>
        private static void Buy(Session session, JsonObject request)
        {
            UserState user = session.User;
            int item = ItemOf((int)request["itemId"]);
            int count = (int)request["count"];
            int code;
            lock (user)
            {
                int price = item == 0 ? 0 : int.Parse(Table.Column("ct_item", item.ToString(), 4));
                int max = item == 0 ? 0 : int.Parse(Table.Column("ct_item", item.ToString(), 3));
                code = item == 0 ? 3
                    : price <= 0 || count < 1 || user.Items.GetValueOrDefault(item) + count > max ? 4
                    : user.VipLevel < vipToBuy.GetValueOrDefault(item) ? 2
                    : user.Diamond < (long)price * count ? 1 : 0;
                if (code == 0)
                {
                    user.Diamond -= (long)price * count;
                    Give(user, item, count);
                }
            }
            if (code == 0)
            {
                Changed(session);
            }
            session.Send("item_fish_buy", new JsonObject { ["code"] = code });
        }

        /// <summary>Codes: 0 sold (its value in chips), 1 too few, 2 no such item, 3 not sold back.</summary>
        private static void Sell(Session session, JsonObject request)
        {
            UserState user = session.User;
            int item = ItemOf((int)request["itemId"]);
            int count = (int)request["count"];
            long chips = 0;
            int code;
            lock (user)
            {
                code = item == 0 ? 2
                    : !Table.Column("ct_item", item.ToString(), 9).Split(',').Contains("sell") ? 3
                    : count < 1 || !Take(user, item, count) ? 1 : 0;
                if (code == 0)
                {
                    chips = (long)count * int.Parse(Table.Column("ct_item", item.ToString(), 2));
                    user.Gold += chips;
                }
            }
            if (code == 0)
            {
                Changed(session);
            }
            session.Send("item_fish_recycle", new JsonObject { ["result"] = new JsonObject { ["code"] = code, ["gain"] = new JsonObject { ["chip"] = chips } } });
        }

        /// <summary>The crystals, of one colour at random, that a caught fish of that type drops, added to the player's and to the catch's items.</summary>
        public static JsonArray Crystals(UserState user, string fishType, JsonArray items)
        {
            if (crystalDrops.TryGetValue(fishType, out int count))
            {
                int crystal = Crystal + random.Next(4);
                Give(user, crystal, count);
                items.Add(new JsonObject { ["itemId"] = crystal, ["itemCount"] = count });
            }
            return items;
        }

        /// <summary>The item of a server item id (the item table's serve_id), or 0.</summary>
        private static int ItemOf(int serveId)
        {
            string row = Table.IdWhere("ct_item", 11, serveId.ToString());
            return row != null ? int.Parse(row) : 0;
        }

        private static bool Take(UserState user, int item, int count)
        {
            lock (user)
            {
                if (user.Items.GetValueOrDefault(item) < count)
                {
                    return false;
                }
                user.Items[item] -= count;
                return true;
            }
        }

        private static void Give(UserState user, int item, int count)
        {
            lock (user)
            {
                user.Items[item] = user.Items.GetValueOrDefault(item) + count;
            }
        }
    }
}
