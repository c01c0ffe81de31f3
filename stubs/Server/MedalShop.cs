// Stand-in of the game server's medal exchange shop: its products (the product lists'
// medalShopList), each priced in medals by the shipped ct_store and holding items. Store hands it
// the orders and buys of these products: an order is refused when the medals are too few, and a
// buy with its open order takes the medals and gives the items, told by chg before the answer.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class MedalShop
    {
        /// <summary>The products and what each holds (a name as Mail.Give takes, and the count).</summary>
        private static readonly Dictionary<string, (string Name, int Count)> products = new Dictionary<string, (string, int)>
        {
            { "TY28MEDAL01", ("item:13101", 5) },
            { "TY28MEDAL02", ("item:13102", 5) },
        };

        /// <summary>Open orders: id → the user and the product.</summary>
        private static readonly Dictionary<string, (UserState User, string Product)> orders = new Dictionary<string, (UserState, string)>();
        private static int nextOrder;

        public static JsonArray List()
        {
            JsonArray list = new JsonArray();
            foreach (string id in products.Keys)
            {
                list.Add(new JsonObject { ["id"] = id });
            }
            return list;
        }

        private static int Price(string product)
        {
            return int.Parse(Table.Column("ct_store", product, 3));
        }

        /// <summary>Answers an order if it is for a medal product: code 0 opened, 2 too few medals.</summary>
        public static bool Order(Session session, string product)
        {
            if (!products.ContainsKey(product))
            {
                return false;
            }
            UserState user = session.User;
            int code = user.Medal < Price(product) ? 2 : 0;
            string orderId = "";
            if (code == 0)
            {
                lock (orders)
                {
                    orderId = "medal" + ++nextOrder;
                    orders[orderId] = (user, product);
                }
            }
            session.Send("store_fish_order_transaction", new JsonObject
            {
                ["code"] = code,
                ["prodId"] = product,
                ["orderId"] = orderId,
                ["errorInfo"] = new JsonObject { ["2"] = "奖章不足" },
            });
            return true;
        }

        /// <summary>Answers a buy if it is for a medal product: code 0 exchanged, 1 no such open order or too few medals.</summary>
        public static bool Buy(Session session, string product, string orderId)
        {
            if (!products.ContainsKey(product))
            {
                return false;
            }
            UserState user = session.User;
            bool open;
            lock (orders)
            {
                open = orders.Remove(orderId ?? "", out var order) && order.User == user && order.Product == product;
            }
            (string name, int count) = products[product];
            lock (user)
            {
                open = open && user.Medal >= Price(product);
                if (open)
                {
                    user.Medal -= Price(product);
                    Mail.Give(user, name, count);
                }
            }
            if (open)
            {
                Bag.Changed(session);
            }
            session.Send("store_fish_buy", new JsonObject
            {
                ["code"] = open ? 0 : 1,
                ["prodId"] = product,
                ["content2"] = open ? new JsonObject { [name] = count } : new JsonObject(),
            });
            return true;
        }
    }
}
