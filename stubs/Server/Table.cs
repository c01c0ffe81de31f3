// Stand-in of the game server's table part: quick start. It has no game rooms yet, so a quick
// start is refused (reason 1) and the client stays in, or goes back to, the lobby.
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Table
    {
        public static void Register(GameServer server)
        {
            server.On("quick_start", (session, request) => session.Send("quick_start", new JsonObject { ["reason"] = 1 }));
        }
    }
}
