// Stand-in of the game server's wing part: the wings shown (every row of the shipped wing table),
// the wings a user owns with their expiry, dressing one that is in effect (or taking it off; an
// expired wing is not worn), and the equipment hall that shows them with the user's cannons: those
// of the cannon table, the second once the weapon reaches 2114 and the first charge's once it is
// bought.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Wings
    {
        /// <summary>The expiry of a wing kept for good (its time left still fits the client's int seconds).</summary>
        public const long Forever = 3000000000;

        public static void Register(GameServer server)
        {
            server.On("game_dressWing", (session, request) =>
            {
                UserState user = session.User;
                int wing = (int)request["wingId"] % 10000;
                int code = 0;
                lock (user)
                {
                    if (wing != 0 && Expired(user, wing))
                    {
                        code = 1;
                    }
                    user.DressWing = code == 0 ? wing : user.DressWing;
                }
                session.Send("game_dressWing", new JsonObject { ["code"] = code, ["userId"] = user.UserId, ["wingId"] = code == 0 && wing != 0 ? wing + 10000 : 0 });
            });
            server.On("game_activeGunCrg", (session, request) => session.Send("game_activeGunCrg", new JsonObject
            {
                ["gameId"] = Login.FishGameId,
                ["userId"] = session.User.UserId,
                ["crgId"] = session.User.Cannon,
                ["activeGuns"] = new JsonArray(Cannons(session.User).ConvertAll(id => (JsonNode)id).ToArray()),
            }));
        }

        /// <summary>The cannons the user owns.</summary>
        public static List<int> Cannons(UserState user)
        {
            List<int> cannons = Table.Ids("ct_paotai").ConvertAll(int.Parse);
            return cannons.FindAll(id => id == 2 ? user.Weapon >= 2114 : id == Store.PennyCannon ? user.Penny : true);
        }

        /// <summary>The wing worn: none once its hours have ended.</summary>
        public static int Worn(UserState user)
        {
            lock (user)
            {
                if (Expired(user, user.DressWing))
                {
                    user.DressWing = 0;
                }
                return user.DressWing;
            }
        }

        /// <summary>Whether a wing is not owned or its hours have ended.</summary>
        private static bool Expired(UserState user, int wing)
        {
            return user.Wings.GetValueOrDefault(wing) <= DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>The wings shown, in the wing table's order (game config display_wing).</summary>
        public static JsonArray Shown()
        {
            JsonArray wings = new JsonArray();
            foreach (string id in Table.Ids("ct_wing"))
            {
                wings.Add(int.Parse(id));
            }
            return wings;
        }

        /// <summary>The wings the user owns: wing id, expiry in seconds.</summary>
        public static JsonObject Owned(UserState user)
        {
            JsonObject wings = new JsonObject();
            lock (user)
            {
                foreach (KeyValuePair<int, long> wing in user.Wings)
                {
                    wings[wing.Key.ToString()] = wing.Value;
                }
            }
            return wings;
        }

        public static JsonObject Info(UserState user)
        {
            return new JsonObject { ["code"] = 0, ["wingsInfo"] = Owned(user) };
        }
    }
}
