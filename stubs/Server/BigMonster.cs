// Stand-in of the game server's big monster event: the monster's coming, start, HP and end are
// the server's own (pushed). The event runs this week, Monday to Sunday, which the player's intro
// asks for; the ranking of each monster that ended (a pushed game_big_nian_end or _dead) is kept
// under its day, and the player's history asks for them.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class BigMonster
    {
        /// <summary>The rankings of the monsters that ended, by day.</summary>
        private static readonly SortedDictionary<string, JsonNode> history = new SortedDictionary<string, JsonNode>();

        public static void Register(GameServer server)
        {
            server.On("game_get_bigNianInfo", Info);
            server.On("game_big_nian_rank_info", (session, request) =>
            {
                JsonObject ranks = new JsonObject();
                lock (history)
                {
                    foreach (KeyValuePair<string, JsonNode> day in history)
                    {
                        ranks[day.Key] = day.Value.DeepClone();
                    }
                }
                session.Send("game_big_nian_rank_info", new JsonObject { ["bigMonsterRanks"] = ranks });
            });
            server.Pushed += (session, msg) =>
            {
                string cmd = (string)msg["cmd"];
                if ((cmd == "game_big_nian_end" || cmd == "game_big_nian_dead") && msg["rankInfo"] != null)
                {
                    lock (history)
                    {
                        history[DateTime.Today.ToString("yyyy-MM-dd")] = msg["rankInfo"].DeepClone();
                    }
                }
            };
        }

        private static void Info(Session session, JsonObject request)
        {
            DateTime monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
            JsonArray days = new JsonArray();
            for (int i = 0; i < 7; i++)
            {
                days.Add(monday.AddDays(i).ToString("M月d日"));
            }
            session.Send("game_get_bigNianInfo", new JsonObject
            {
                ["code"] = 0,
                ["dayList"] = days,
                ["startDate"] = new DateTimeOffset(monday).ToUnixTimeSeconds().ToString(),
                ["endDate"] = new DateTimeOffset(monday.AddDays(6)).ToUnixTimeSeconds().ToString(),
            });
        }
    }
}
