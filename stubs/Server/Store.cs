// Stand-in of the game server's store and of what the billing backend tells it. Gold and diamonds
// are sold for conch (the shop's lists, from the shipped ct_shop rows, with the VIP bonus on gold;
// a product's first purchase gives its gold or diamonds again),
// as are the monthly card, the gift store's packs and the growth gift; conch and the first charge
// cost real money: an order for them is refused with a real-name or age limit code (30300
// unverified, 30301 under 8, 30302 over a minor's single limit, 30303 over their monthly limit),
// else opened, and delivered once the billing stand-in tells that it was paid
// (fish3d/api/pay/notify), each yuan paid adding ten VIP experience. The member's daily reward,
// growth gift levels reached by the weapon and the gift store's free pack are claimed here too.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Store
    {
        /// <summary>Conch products bought with conch, by product id: the ct_shop row each sells.</summary>
        private static readonly Dictionary<string, int> chips = new Dictionary<string, int> { { "TY28TEXC0006001", 10101 }, { "TY28TEXC0030001", 10102 } };
        private static readonly Dictionary<string, int> diamonds = new Dictionary<string, int> { { "TY28TEXD0006001", 10201 }, { "TY28TEXD0030001", 10202 } };
        /// <summary>Conch sold for money, by product id: the ct_shop row.</summary>
        private static readonly Dictionary<string, int> conchs = new Dictionary<string, int> { { "TY28T000601", 10801 }, { "TY28T003001", 10802 }, { "TY28T009801", 10803 } };

        public const string Penny = "TY28P000610102";
        /// <summary>The cannon the first charge gives.</summary>
        public const int PennyCannon = 100;
        public const string Member = "TY28_TEXMEMBER30";
        private const int MemberConch = 300;
        private const int MemberDays = 30;
        private const long MemberGold = 300000;
        private const long MemberDailyGold = 20000;
        private const long PennyGold = 60000;

        /// <summary>How many purchases of a gold or diamond product give its number again.</summary>
        private const int GiftTimes = 1;

        /// <summary>
        /// The gift store's packs: id, price in yuan (conch tenfold; 0 free), limit and the times it
        /// allows, gold and diamonds in it, its texts, and the hours it is on sale from the account's
        /// making (0: always).
        /// </summary>
        private static readonly (string Id, int Price, string Limit, int Times, long Gold, long Diamond, string Desc, string Tips, int Hours)[] packs =
        {
            ("TY28TEXGIFTSTORE12101", 0, "perDay", 1, 5000, 0, "每日福利", "", 0),
            ("TY28TEXGIFTSTORE12202", 30, "life", 1, 300000, 30, "新手礼包", "注册三天内限购", 72),
            ("TY28TEXGIFTSTORE12209", 1, "perDay", 2, 10000, 0, "一元特惠", "", 0),
        };

        /// <summary>The growth gift: its price in conch and, per level, the weapon multiple it needs and the gold it gives (level 0 at once).</summary>
        private const int GrowthId = 1;
        private const int GrowthConch = 980;
        private static readonly (int Multiple, long Gold)[] growthLevels = { (0, 98000), (10, 50000), (20, 100000), (50, 200000) };

        /// <summary>Open orders: id → the player's session and the product.</summary>
        private static readonly Dictionary<string, (Session Session, string Product)> orders = new Dictionary<string, (Session, string)>();
        private static int nextOrder;

        public static void Register(GameServer server)
        {
            server.On("game_prod_list", (session, request) => session.Send("game_prod_list", ProductLists(session.User)));
            server.On("game_get_privilege_add_ratio_info", (session, request) => session.Send("game_get_privilege_add_ratio_info", new JsonObject
            {
                ["result"] = new JsonObject { ["privilege_add_ratio"] = Bonus(session.User), ["items"] = new JsonObject() },
            }));
            server.On("store_fish_order_transaction", Order);
            server.On("store_fish_buy", Buy);
            server.On("game_get_gift_store_shelves", (session, request) => session.Send("game_get_gift_store", Shelves(session.User)));
            server.On("game_gift_store_free_get", FreePack);
            server.On("game_member_daily_reward", MemberReward);
            server.On("growth_gift_info", (session, request) => session.Send("growth_gift_info", GrowthInfo(session.User)));
            server.On("growth_gift_buy", GrowthBuy);
            server.On("growth_gift_get", GrowthGet);
        }

        /// <summary>The gold bonus in percent that each VIP level gives on gold bought, as the VIP window's tiers promise.</summary>
        private static readonly int[] VipBonus = { 0, 0, 0, 5, 5, 8, 10, 12, 15, 20 };

        public static int Bonus(UserState user)
        {
            return VipBonus[user.VipLevel];
        }

        private static JsonObject ProductLists(UserState user)
        {
            JsonArray chipList = new JsonArray(), diamondList = new JsonArray(), conchList = new JsonArray();
            foreach (KeyValuePair<string, int> chip in chips)
            {
                chipList.Add(new JsonObject { ["id"] = chip.Key, ["innerId"] = chip.Value, ["buyTimes"] = user.ProductsBought.GetValueOrDefault(chip.Key), ["prstTimes"] = GiftTimes, ["addition"] = 0 });
            }
            foreach (KeyValuePair<string, int> diamond in diamonds)
            {
                diamondList.Add(new JsonObject { ["id"] = diamond.Key, ["innerId"] = diamond.Value, ["buyTimes"] = user.ProductsBought.GetValueOrDefault(diamond.Key), ["prstTimes"] = GiftTimes });
            }
            foreach (KeyValuePair<string, int> conch in conchs)
            {
                conchList.Add(new JsonObject { ["id"] = conch.Key, ["innerId"] = conch.Value });
            }
            return new JsonObject { ["medalShopList"] = MedalShop.List(), ["chipShopLists"] = chipList, ["diamondShopLists"] = diamondList, ["couchShopLists"] = conchList };
        }

        /// <summary>A ct_shop row's column: 3 price, 5 number.</summary>
        private static int Shop(int innerId, int column)
        {
            return int.Parse(Table.Column("ct_shop", innerId.ToString(), column));
        }

        /// <summary>What a product costs in conch (0 for one paid with money), or -1 for one this store does not sell.</summary>
        private static int ConchPrice(UserState user, string product)
        {
            if (chips.TryGetValue(product, out int inner) || diamonds.TryGetValue(product, out inner))
            {
                return Shop(inner, 3);
            }
            if (product == Member)
            {
                return MemberConch;
            }
            if (product == Activities.BankruptPack)
            {
                return Activities.BankruptPrice(user);
            }
            foreach (var pack in packs)
            {
                if (pack.Id == product && pack.Price > 0)
                {
                    return pack.Price * 10;
                }
            }
            return conchs.ContainsKey(product) || product == Penny ? 0 : -1;
        }

        /// <summary>What a product paid with money costs in yuan: conch by its ct_shop row, the first charge 6.</summary>
        private static int Yuan(string product)
        {
            return conchs.TryGetValue(product, out int inner) ? Shop(inner, 3) : 6;
        }

        /// <summary>The real-name and age limit on paying that many yuan: 0 when the player may pay.</summary>
        public static int PayLimit(UserState user, int yuan)
        {
            if (user.Age == 0)
            {
                return 30300;
            }
            if (user.Age < 8)
            {
                return 30301;
            }
            if (user.Age >= 18)
            {
                return 0;
            }
            // Minors: at most 50 yuan at once and 200 a month under 16, 100 and 400 from 16.
            bool young = user.Age < 16;
            if (yuan > (young ? 50 : 100))
            {
                return 30302;
            }
            return user.PaidThisMonth() + yuan > (young ? 200 : 400) ? 30303 : 0;
        }

        private static void Order(Session session, JsonObject request)
        {
            UserState user = session.User;
            string product = (string)request["prodId"];
            if (MedalShop.Order(session, product))
            {
                return;
            }
            int price = ConchPrice(user, product);
            int code;
            lock (user)
            {
                code = price < 0 ? 1
                    : price == 0 ? PayLimit(user, Yuan(product))
                    : SoldOut(user, product) ? 3
                    : user.Conch < price ? 2 : 0;
            }
            string orderId = "";
            if (code == 0)
            {
                lock (orders)
                {
                    orderId = "order" + ++nextOrder;
                    orders[orderId] = (session, product);
                }
            }
            session.Send("store_fish_order_transaction", new JsonObject
            {
                ["code"] = code,
                ["prodId"] = product,
                ["orderId"] = orderId,
                ["errorInfo"] = new JsonObject { ["1"] = "商品不存在", ["2"] = "点券不足，请充值", ["3"] = "该礼包已售罄" },
            });
        }

        /// <summary>A conch product bought with its open order: the conch goes, the product comes.</summary>
        private static void Buy(Session session, JsonObject request)
        {
            UserState user = session.User;
            string product = (string)request["prodId"];
            if (MedalShop.Buy(session, product, (string)request["orderId"]))
            {
                return;
            }
            int price = ConchPrice(user, product);
            bool open;
            lock (orders)
            {
                open = orders.Remove((string)request["orderId"] ?? "", out var order) && order.Product == product && price > 0;
            }
            lock (user)
            {
                if (!open || user.Conch < price || SoldOut(user, product))
                {
                    session.Send("store_fish_buy", new JsonObject { ["code"] = 1, ["prodId"] = product });
                    return;
                }
                user.Conch -= price;
            }
            JsonObject content = Deliver(user, product);
            session.Send("store_fish_buy", new JsonObject { ["code"] = 0, ["prodId"] = product, ["chip"] = (long?)content["chip"] ?? 0, ["content2"] = content });
            if (product == Activities.BankruptPack)
            {
                Activities.Bankrupt(session);
            }
            if (product == Member)
            {
                // The card's state and the conch it took: the client asks for its data again.
                session.Send("update_notify", new JsonObject { ["changes"] = new JsonArray("udata", "gdata") });
            }
        }

        /// <summary>The billing backend's notice that an order was paid: its product is delivered to the player.</summary>
        public static void Paid(string orderId)
        {
            (Session Session, string Product) order;
            lock (orders)
            {
                if (!orders.Remove(orderId ?? "", out order))
                {
                    return;
                }
            }
            UserState user = order.Session.User;
            int yuan = Yuan(order.Product);
            JsonObject content;
            lock (user)
            {
                user.Paid.Add((DateTime.Now, yuan));
                // Ten VIP experience a yuan; the level is the last step reached.
                user.VipExp += yuan * 10;
                user.VipLevel = Array.FindLastIndex(Lobby.VipExp, exp => user.VipExp >= exp);
                content = Deliver(user, order.Product);
            }
            // The VIP as it changed, before the delivery, whose VIP event and product list read it (not
            // all the player's data: its gold would count again what the delivery's reward lands).
            JsonObject vip = new JsonObject { ["vipLevel"] = user.VipLevel, ["vipExp"] = user.VipExp, ["vipExpNext"] = Lobby.VipExpNext(user) };
            order.Session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = vip });
            order.Session.Send("prod_delivery", new JsonObject { ["isError"] = false, ["prodId"] = order.Product, ["chip"] = (long?)content["chip"] ?? 0, ["content2"] = content });
        }

        /// <summary>Gives the player what the product holds, and tells it as the reply's content.</summary>
        private static JsonObject Deliver(UserState user, string product)
        {
            long gold = 0, diamond = 0, conch = 0;
            if (product == Activities.BankruptPack)
            {
                return Activities.BankruptDeliver(user);
            }
            int again = chips.ContainsKey(product) || diamonds.ContainsKey(product) ? user.ProductsBought.GetValueOrDefault(product) < GiftTimes ? 2 : 1 : 0;
            if (again > 0)
            {
                user.ProductsBought[product] = user.ProductsBought.GetValueOrDefault(product) + 1;
            }
            if (chips.TryGetValue(product, out int inner))
            {
                gold = Shop(inner, 5) * again + Shop(inner, 5) / 100 * Bonus(user);
            }
            else if (diamonds.TryGetValue(product, out inner))
            {
                diamond = Shop(inner, 5) * again;
            }
            else if (conchs.TryGetValue(product, out inner))
            {
                conch = Shop(inner, 5);
            }
            else if (product == Penny)
            {
                user.Penny = true;
                gold = PennyGold;
            }
            else if (product == Member)
            {
                user.MemberUntil = (user.MemberUntil > DateTime.Today ? user.MemberUntil : DateTime.Today).AddDays(MemberDays);
                user.MonthMember = true;
                gold = MemberGold;
            }
            foreach (var pack in packs)
            {
                if (pack.Id == product)
                {
                    user.PacksBought.Add((product, DateTime.Now));
                    gold = pack.Gold;
                    diamond = pack.Diamond;
                }
            }
            user.Gold += gold;
            user.Diamond += diamond;
            user.Conch += conch;
            JsonObject content = new JsonObject();
            if (gold > 0)
            {
                content["chip"] = gold;
            }
            if (diamond > 0)
            {
                content["diamond"] = diamond;
            }
            if (conch > 0)
            {
                content["conch"] = conch;
            }
            return content;
        }

        /// <summary>Whether the pack's limit is used up (its times for life, or a day), or its sale is over.</summary>
        private static bool SoldOut(UserState user, string product)
        {
            foreach (var pack in packs)
            {
                if (pack.Id == product)
                {
                    int bought = user.PacksBought.FindAll(p => p.Pack == product && (pack.Limit == "life" || p.When.Date == DateTime.Today)).Count;
                    return bought >= pack.Times || pack.Hours > 0 && SaleLeft(user, pack.Hours) <= 0;
                }
            }
            return false;
        }

        /// <summary>The seconds left of a sale of that many hours from the account's making.</summary>
        private static int SaleLeft(UserState user, int hours)
        {
            return (int)Math.Max(0, (user.Created.AddHours(hours) - DateTime.Now).TotalSeconds);
        }

        public static JsonObject Shelves(UserState user)
        {
            JsonArray list = new JsonArray();
            foreach (var pack in packs)
            {
                JsonArray items = new JsonArray(new JsonObject { ["icon"] = "icon_gold", ["count"] = pack.Gold.ToString() });
                if (pack.Diamond > 0)
                {
                    items.Add(new JsonObject { ["icon"] = "icon_diamond", ["count"] = pack.Diamond.ToString() });
                }
                list.Add(new JsonObject
                {
                    ["prodId"] = pack.Id,
                    ["soldOut"] = SoldOut(user, pack.Id),
                    ["limit_type"] = pack.Limit,
                    ["title"] = pack.Times.ToString(),
                    ["icon"] = "gift_icon",
                    ["desc"] = pack.Desc,
                    ["tips"] = pack.Tips,
                    ["items"] = items,
                    ["value"] = pack.Price == 0 ? "" : "gift_value_" + pack.Price,
                    ["countdown"] = pack.Hours > 0 ? SaleLeft(user, pack.Hours) : 0,
                    ["price"] = pack.Price,
                });
            }
            return new JsonObject { ["packages"] = list };
        }

        private static void FreePack(Session session, JsonObject request)
        {
            UserState user = session.User;
            string product = (string)request["productId"];
            int code = 1;
            JsonObject content = null;
            lock (user)
            {
                if (ConchPrice(user, product) < 0 && !SoldOut(user, product) && Array.Exists(packs, p => p.Id == product))
                {
                    content = Deliver(user, product);
                    code = 0;
                }
            }
            session.Send("game_gift_store_free_get", new JsonObject { ["code"] = code, ["rewards"] = code == 0 ? Rewards(content) : new JsonArray() });
        }

        /// <summary>A content's gold and diamonds as reward items (item 101 gold, 102 diamonds).</summary>
        private static JsonArray Rewards(JsonObject content)
        {
            JsonArray rewards = new JsonArray();
            if (content["chip"] != null)
            {
                rewards.Add(new JsonObject { ["id"] = 101, ["count"] = (long)content["chip"] });
            }
            if (content["diamond"] != null)
            {
                rewards.Add(new JsonObject { ["id"] = 102, ["count"] = (long)content["diamond"] });
            }
            return rewards;
        }

        /// <summary>The member's gold of the day: code 1 when taken today, 2 when not a member.</summary>
        private static void MemberReward(Session session, JsonObject request)
        {
            UserState user = session.User;
            int code;
            lock (user)
            {
                code = !user.MonthMember ? 2 : user.MemberClaimed.Date == DateTime.Today ? 1 : 0;
                if (code == 0)
                {
                    user.MemberClaimed = DateTime.Now;
                    user.Gold += MemberDailyGold;
                }
            }
            session.Send("game_member_daily_reward", new JsonObject
            {
                ["code"] = code,
                ["rewards"] = code == 0 ? new JsonArray(new JsonObject { ["id"] = 101, ["count"] = MemberDailyGold }) : new JsonArray(),
            });
        }

        /// <summary>The growth gift: a level's state is 0 not reached (or not bought), 1 to claim, 2 claimed.</summary>
        private static JsonObject GrowthInfo(UserState user)
        {
            int multiple = int.Parse(Table.Column("ct_weapon", user.Weapon.ToString(), 2));
            JsonArray levels = new JsonArray();
            bool bought = user.GrowthLevels.ContainsKey(0);
            // Finished once every level is claimed.
            bool finished = bought;
            for (int i = 0; i < growthLevels.Length; i++)
            {
                int stat = user.GrowthLevels.GetValueOrDefault(i) == 2 ? 2 : bought && multiple >= growthLevels[i].Multiple ? 1 : 0;
                finished &= stat == 2;
                levels.Add(new JsonObject
                {
                    ["levelId"] = i,
                    ["multiple"] = growthLevels[i].Multiple,
                    ["stat"] = stat,
                    ["items"] = new JsonArray(new JsonObject { ["id"] = 101, ["count"] = growthLevels[i].Gold }),
                });
            }
            long total = 0;
            foreach (var level in growthLevels)
            {
                total += level.Gold;
            }
            return new JsonObject
            {
                ["packages"] = new JsonArray(new JsonObject
                {
                    ["packageId"] = GrowthId,
                    ["packageName"] = "成长礼包",
                    ["price"] = GrowthConch,
                    ["value"] = total,
                    ["bought"] = bought,
                    ["levels"] = levels,
                }),
                ["finished"] = finished,
            };
        }

        private static void GrowthBuy(Session session, JsonObject request)
        {
            UserState user = session.User;
            int code = 1;
            lock (user)
            {
                if ((int)request["packageId"] == GrowthId && !user.GrowthLevels.ContainsKey(0) && user.Conch >= GrowthConch)
                {
                    user.Conch -= GrowthConch;
                    user.GrowthLevels[0] = 1;
                    code = 0;
                }
            }
            session.Send("growth_gift_buy", new JsonObject { ["code"] = code });
            if (code == 0)
            {
                session.Send("update_notify", new JsonObject { ["changes"] = new JsonArray("udata") });
            }
        }

        /// <summary>A level reached and not yet claimed gives its gold once.</summary>
        private static void GrowthGet(Session session, JsonObject request)
        {
            UserState user = session.User;
            int level = (int)request["levelId"];
            JsonObject info = GrowthInfo(user);
            JsonArray levels = info["packages"][0]["levels"].AsArray();
            int code = 1;
            lock (user)
            {
                if ((int)request["packageId"] == GrowthId && level >= 0 && level < levels.Count && (int)levels[level]["stat"] == 1)
                {
                    user.GrowthLevels[level] = 2;
                    user.Gold += growthLevels[level].Gold;
                    code = 0;
                }
            }
            session.Send("growth_gift_get", new JsonObject
            {
                ["code"] = code,
                ["items"] = code == 0 ? new JsonArray(new JsonObject { ["id"] = 101, ["count"] = growthLevels[level].Gold }) : new JsonArray(),
            });
        }
    }
}
