// Stand-in of the game server's gift codes (user fishExCode): a known code gives its reward once to
// each player, kept in the user's state; a code the player used already, and one not known, are
// refused.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class GiftCode
    {
        /// <summary>The known codes and what each gives (a name as Mail.Give takes, and the count).</summary>
        private static readonly Dictionary<string, (string Name, int Count)> Codes = new Dictionary<string, (string, int)>
        {
            { "FISH2026", ("chip", 20000) },
        };

        public static void Register(GameServer server)
        {
            server.On("user_fishExCode", Redeem);
        }

        /// <summary>Codes: 0 rewarded, 1 not known, 2 used already.</summary>
        private static void Redeem(Session session, JsonObject request)
        {
            UserState user = session.User;
            string code = ((string)request["code"] ?? "").Trim();
            JsonArray gifts = new JsonArray();
            int result;
            lock (user)
            {
                result = !Codes.TryGetValue(code, out var reward) ? 1 : !user.CodesUsed.Add(code) ? 2 : 0;
                if (result == 0)
                {
                    gifts.Add(new JsonObject { ["id"] = Mail.Give(user, reward.Name, reward.Count), ["count"] = reward.Count });
                }
            }
            session.Send("user_fishExCode", new JsonObject { ["code"] = result, ["giftItems"] = gifts });
        }
    }
}
