// Stand-in of the game server's weapon forge: a forge's result is the server's own (a pushed
// wpForge); the weapon of a successful one (reason 0) is the player's from then on.
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Forge
    {
        public static void Register(GameServer server)
        {
            server.Pushed += (session, msg) =>
            {
                if ((string)msg["cmd"] == "wpForge" && ((int?)msg["reason"] ?? 0) == 0 && session.User != null)
                {
                    session.User.Weapon = (int)msg["level"];
                }
            };
        }
    }
}
