// Stand-in of the game server's table mini game: the server starts it at the player's seat (a
// pushed mini_game_start); the player then draws a card at each of three places, each winning
// one of a few shares times the weapon's multiple, or spins once for one such win. The third draw
// or the spin ends the game and pays its total in gold, telling the balance.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class MiniGame
    {
        /// <summary>The places to draw at, 1 to Places.</summary>
        public const int Places = 3;
        private static readonly int[] shares = { 10, 20, 50 };
        private static readonly Random random = new Random();

        /// <summary>A running game: the places drawn and the total won.</summary>
        private class Game
        {
            public readonly HashSet<int> Drawn = new HashSet<int>();
            public long Total;
        }

        private static readonly Dictionary<Session, Game> games = new Dictionary<Session, Game>();

        public static void Register(GameServer server)
        {
            server.On("miniGame_draw", (session, request) => Play(session, (int?)request["loc"] ?? 0));
            server.On("miniGame_spin", (session, request) => Play(session, 0));
            server.Disconnected += session =>
            {
                lock (games)
                {
                    games.Remove(session);
                }
            };
            server.Pushed += (session, msg) =>
            {
                // The player sits at seat 1 of a table of its own.
                if ((string)msg["cmd"] == "mini_game_start" && ((int?)msg["reason"] ?? 0) == 0 && (int?)msg["seatId"] == 1)
                {
                    lock (games)
                    {
                        games[session] = new Game();
                    }
                }
            };
        }

        /// <summary>A draw at that place, or a spin (place 0).</summary>
        private static void Play(Session session, int loc)
        {
            UserState user = session.User;
            int reason;
            long win = 0;
            bool end = false;
            Game game;
            lock (games)
            {
                games.TryGetValue(session, out game);
                reason = game == null ? 1 : loc != 0 && (loc < 1 || loc > Places || game.Drawn.Contains(loc)) ? 2 : 0;
                if (reason == 0)
                {
                    win = shares[random.Next(shares.Length)] * long.Parse(Table.Column("ct_weapon", user.Weapon.ToString(), 2));
                    game.Total += win;
                    game.Drawn.Add(loc);
                    end = loc == 0 || game.Drawn.Count == Places;
                    if (end)
                    {
                        games.Remove(session);
                        user.Gold += game.Total;
                    }
                }
            }
            JsonObject answer = new JsonObject
            {
                ["reason"] = reason,
                ["seatId"] = 1,
                ["win"] = win,
                ["totalWin"] = game != null ? game.Total : 0,
                ["reward"] = new JsonArray(new JsonObject { ["id"] = 101, ["count"] = win }),
            };
            if (loc == 0)
            {
                session.Send("miniGame_spin", answer);
            }
            else
            {
                answer["isEnd"] = end ? 1 : 0;
                answer["loc"] = loc;
                session.Send("miniGame_draw", answer);
            }
            if (end)
            {
                session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = new JsonObject { ["chip"] = user.Gold } });
            }
        }
    }
}
