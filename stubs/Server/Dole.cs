// Stand-in of the game server's bankruptcy discount gift: the offer is the server's own (a pushed
// game_discount_gift_bkrpt); an offer whose gift was bought (needLottery) gives the player one
// draw, which wins gold: the gift's price in yuan times one of a few thousands, and tells the balance.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Dole
    {
        private static readonly int[] thousands = { 1000, 2000, 5000 };
        private static readonly Random random = new Random();

        /// <summary>The gift each connection may draw for.</summary>
        private static readonly Dictionary<Session, string> draws = new Dictionary<Session, string>();

        public static void Register(GameServer server)
        {
            server.On("game_discount_gift_lottery", Draw);
            server.Disconnected += session =>
            {
                lock (draws)
                {
                    draws.Remove(session);
                }
            };
            server.Pushed += (session, msg) =>
            {
                if ((string)msg["cmd"] == "game_discount_gift_bkrpt" && (bool?)msg["needLottery"] == true)
                {
                    lock (draws)
                    {
                        draws[session] = (string)(msg["gift1"] ?? msg["gift2"])?["prodId"] ?? "";
                    }
                }
            };
        }

        private static void Draw(Session session, JsonObject request)
        {
            UserState user = session.User;
            long gold = 0;
            lock (draws)
            {
                if (draws.Remove(session, out string gift))
                {
                    int price = Table.Ids("ct_store").Contains(gift) ? int.Parse(Table.Column("ct_store", gift, 3)) : 1;
                    gold = (long)price * thousands[random.Next(thousands.Length)];
                    user.Gold += gold;
                }
            }
            session.Send("game_discount_gift_lottery", gold > 0
                ? new JsonObject { ["code"] = 0, ["rewards"] = new JsonArray(new JsonObject { ["id"] = 101, ["count"] = gold }) }
                : new JsonObject { ["code"] = 1 });
            if (gold > 0)
            {
                session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = new JsonObject { ["chip"] = user.Gold } });
            }
        }
    }
}
