// Stand-in of the game server's profile part: the user's sex, head picture and name. The first
// rename is free, each later one costs diamonds; an empty name or the same name is refused.
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Profile
    {
        /// <summary>The diamonds a rename costs once the free one is used.</summary>
        public const int RenameCost = 100;

        public static void Register(GameServer server)
        {
            server.On("user_setSex", (session, request) =>
            {
                session.User.Sex = (int)request["sex"];
                session.Send("user_setSex", new JsonObject { ["code"] = 0, ["sex"] = session.User.Sex });
            });
            server.On("user_setPurl", (session, request) =>
            {
                session.User.Purl = (string)request["purl"];
                session.Send("user_setPurl", new JsonObject { ["code"] = 0, ["purl"] = session.User.Purl });
            });
            server.On("user_freeSetName", (session, request) => session.Send("user_freeSetName", new JsonObject { ["code"] = session.User.Renamed ? 1 : 0 }));
            server.On("user_setName", SetName);
        }

        /// <summary>Codes: 0 renamed, 1 empty, 3 too few diamonds, 4 the same name.</summary>
        private static void SetName(Session session, JsonObject request)
        {
            UserState user = session.User;
            string name = ((string)request["name"] ?? "").Trim();
            bool free;
            int code;
            lock (user)
            {
                free = !user.Renamed;
                code = name.Length == 0 ? 1 : name == user.Name ? 4 : !free && user.Diamond < RenameCost ? 3 : 0;
                if (code == 0)
                {
                    user.Diamond -= free ? 0 : RenameCost;
                    user.Name = name;
                    user.Renamed = true;
                }
            }
            if (code == 0 && !free)
            {
                Bag.Changed(session);
            }
            session.Send("user_setName", new JsonObject { ["code"] = code, ["name"] = name, ["isFree"] = free ? 1 : 0 });
        }
    }
}
