// Stand-in of the game server's matches. The room match runs by what the server pushes (its
// countdown, start, scores, ranks and end); the reward of the match that ended is claimed once:
// that of the player's rank in the match's level (ct_timematch_reward) and the table's first
// place reward. The arena: its lobby's lists, from each day's results of the players (the past
// days' champions, yesterday's ranking, the player's rewards by day, each claimed once for its
// gold), and the match itself, entered within the competition's hours and sign-up time with the
// 1000-fold weapon and 100000 gold (a second entry the same day costs the ticket in diamonds): a
// table of the arena room where each shot spends one of the match's bullets (none once spent) and
// each catch scores its multiple; a catch tells the score and the bullets left, and the last bullet
// ends the match and its table a moment later with the player's result, its place among the other
// players' results of the day and the reward of its tier; the lobby shows the day's best and its place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace FishServer
{
    public static class Matches
    {
        /// <summary>The arena room (SceneGame enters the arena from this id on).</summary>
        public const int ArenaRoom = 28010;

        /// <summary>The bullets of an arena match; by default the competition's (a test may set it).</summary>
        public static int ArenaBullets = int.Parse(Table.Column("ct_competition", "1", 7));

        /// <summary>Seconds between the last bullet and the match's result.</summary>
        public static double EndAfter = 3;

        /// <summary>The gold an arena entry needs, and the weapon multiple.</summary>
        private const long ArenaGold = 100000;
        private const string ArenaMultiple = "1000";

        /// <summary>The clock the arena's hours are read on (a test may set it).</summary>
        public static Func<DateTime> Clock = () => DateTime.Now;

        /// <summary>An arena player's bullets left and score.</summary>
        private static readonly Dictionary<Session, int[]> arena = new Dictionary<Session, int[]>();

        /// <summary>A player's room match as pushed: its level, then at its end the rank, the table rank and whether claimed (0, 1).</summary>
        private static readonly Dictionary<Session, int[]> roomMatch = new Dictionary<Session, int[]>();

        public static void Register(GameServer server)
        {
            server.On("cmTbMatch_reward", RoomMatchReward);
            server.On("match_info", (session, request) => session.Send("match_info", Info(session.User)));
            server.On("match_list", (session, request) => session.Send("match_list", new JsonObject
            {
                ["rooms"] = new JsonArray(new JsonObject { ["roomId"] = ArenaRoom, ["matchId"] = 1 }),
            }));
            server.On("match_famous", (session, request) => session.Send("match_famous", Famous()));
            server.On("match_info_ystd", (session, request) => session.Send("match_info_ystd", Yesterday(session.User)));
            server.On("match_reward_list", (session, request) => session.Send("match_reward_list", RewardList(session.User)));
            server.On("match_reward", ArenaReward);
            server.On("match_enter", ArenaEnter);
            server.Pushed += RoomMatchPushed;
            server.Disconnected += session =>
            {
                lock (arena)
                {
                    arena.Remove(session);
                    roomMatch.Remove(session);
                }
            };
        }

        /// <summary>The room match's info gives its level; its end the player's ranks, to claim. The arena's info gets what the pushed line leaves out.</summary>
        private static void RoomMatchPushed(Session session, JsonObject msg)
        {
            string cmd = (string)msg["cmd"];
            if (cmd == "match_info" && session.User != null)
            {
                // The arena lobby the server opens shows the player's best of the day and its place.
                foreach (KeyValuePair<string, JsonNode> field in Info(session.User))
                {
                    msg[field.Key] ??= field.Value.DeepClone();
                }
            }
            lock (arena)
            {
                int[] match = roomMatch.GetValueOrDefault(session) ?? new[] { 1, 0, 0, 1 };
                if (cmd == "cmtbMatch_info")
                {
                    match = new[] { (int?)msg["level"] ?? 1, 0, 0, 1 };
                }
                else if (cmd == "cmTbMatch_end")
                {
                    match = new[] { match[0], (int?)msg["rank"] ?? 0, (int?)msg["tableRank"] ?? 0, 0 };
                }
                roomMatch[session] = match;
            }
        }

        /// <summary>
        /// The reward of the room match that ended, once: the rank's of its level (the first six of
        /// the low match, ten of the high) and the table's first place's. Code 2 once claimed, 1
        /// when there is none.
        /// </summary>
        private static void RoomMatchReward(Session session, JsonObject request)
        {
            UserState user = session.User;
            int[] match;
            lock (arena)
            {
                match = roomMatch.GetValueOrDefault(session);
                if (match != null && match[3] == 0)
                {
                    match[3] = 1;
                }
                else
                {
                    match = null;
                }
            }
            JsonArray gifts = new JsonArray();
            if (match != null)
            {
                string level = match[0].ToString();
                if (match[1] > 0 && match[1] <= (match[0] == 1 ? 6 : 10))
                {
                    gifts.Add(Give(user, Table.Column("ct_timematch_reward", level, 1 + 2 * match[1]), Table.Column("ct_timematch_reward", level, 2 + 2 * match[1])));
                }
                if (match[2] == 1)
                {
                    gifts.Add(Give(user, Table.Column("ct_timematch_reward", level, 1), Table.Column("ct_timematch_reward", level, 2)));
                }
            }
            session.Send("cmTbMatch_reward", new JsonObject
            {
                ["userId"] = user.UserId,
                ["code"] = match == null ? 2 : gifts.Count > 0 ? 0 : 1,
                ["msgGiftItems"] = gifts,
            });
        }

        /// <summary>A reward of that item (101 gold) and count, given; as a gift item.</summary>
        private static JsonObject Give(UserState user, string item, string count)
        {
            int id = int.Parse(item);
            int number = int.Parse(count);
            if (id == 101)
            {
                user.Gold += number;
            }
            else
            {
                user.Items[id] = user.Items.GetValueOrDefault(id) + number;
            }
            return new JsonObject { ["id"] = id, ["count"] = number };
        }

        private static JsonObject Info(UserState user)
        {
            DateTime today = Clock().Date;
            int best = user.ArenaScores.GetValueOrDefault(today);
            return new JsonObject { ["matchId"] = 1, ["topScore"] = best, ["rank"] = Place(today, best, user) };
        }

        /// <summary>The place of a player's score among the other players' results that day (each one's best): one after those above it; 0 for no score.</summary>
        private static int Place(DateTime day, int score, UserState player)
        {
            return score > 0 ? 1 + UserState.All().Count(u => u != player && u.ArenaScores.GetValueOrDefault(day) > score) : 0;
        }

        /// <summary>The players with a result that day, best first.</summary>
        private static List<UserState> Ranked(DateTime day)
        {
            return UserState.All().Where(u => u.ArenaScores.GetValueOrDefault(day) > 0).OrderByDescending(u => u.ArenaScores[day]).ToList();
        }

        /// <summary>The champions: each past day's best, the latest first.</summary>
        private static JsonObject Famous()
        {
            JsonArray famous = new JsonArray();
            foreach (DateTime day in UserState.All().SelectMany(u => u.ArenaScores.Keys).Where(day => day < Clock().Date).Distinct().OrderByDescending(day => day))
            {
                UserState best = Ranked(day)[0];
                famous.Add(new JsonObject { ["date"] = day.ToString("yyyy-MM-dd"), ["name"] = best.Name, ["score"] = best.ArenaScores[day] });
            }
            return new JsonObject { ["famous"] = famous };
        }

        /// <summary>Yesterday's ranking, and the player's place and score in it (0 for none).</summary>
        private static JsonObject Yesterday(UserState user)
        {
            DateTime day = Clock().Date.AddDays(-1);
            JsonArray ranks = new JsonArray();
            foreach (UserState u in Ranked(day))
            {
                ranks.Add(new JsonObject { ["rank"] = Place(day, u.ArenaScores[day], u), ["name"] = u.Name, ["score"] = u.ArenaScores[day] });
            }
            int score = user.ArenaScores.GetValueOrDefault(day);
            return new JsonObject { ["rank"] = Place(day, score, user), ["score"] = score, ["ranks"] = ranks };
        }

        private static JsonObject RewardList(UserState user)
        {
            JsonArray rewards = new JsonArray();
            lock (user.ArenaRewards)
            {
                for (int i = 0; i < user.ArenaRewards.Count; i++)
                {
                    (DateTime day, int rank, long gold, bool claimed) = user.ArenaRewards[i];
                    rewards.Add(new JsonObject { ["id"] = i, ["date"] = day.ToString("yyyy-MM-dd"), ["rank"] = rank, ["itemId"] = 101, ["count"] = gold, ["state"] = claimed ? 1 : 0 });
                }
            }
            return new JsonObject { ["rewards"] = rewards };
        }

        private static void ArenaReward(Session session, JsonObject request)
        {
            UserState user = session.User;
            int id = (int?)request["id"] ?? -1;
            long gold = 0;
            lock (user.ArenaRewards)
            {
                if (id >= 0 && id < user.ArenaRewards.Count && !user.ArenaRewards[id].Claimed)
                {
                    gold = user.ArenaRewards[id].Gold;
                    user.ArenaRewards[id] = user.ArenaRewards[id] with { Claimed = true };
                    user.Gold += gold;
                }
            }
            session.Send("match_reward", new JsonObject
            {
                ["reason"] = gold > 0 ? 0 : 1,
                ["reward"] = new JsonArray(new JsonObject { ["id"] = 101, ["count"] = gold }),
            });
        }

        /// <summary>
        /// Seats the player at an arena table with the match's bullets, or refuses: 1 outside the
        /// match's hours, 2 after its sign-up time, 7 below the 1000-fold weapon, 8 with less gold
        /// than the entry needs, 4 a second entry of the day without the ticket's diamonds.
        /// </summary>
        private static void ArenaEnter(Session session, JsonObject request)
        {
            UserState user = session.User;
            DateTime now = Clock();
            string time = now.ToString("HH:mm");
            int reason;
            lock (user)
            {
                bool again = user.ArenaEntered == now.Date;
                int ticket = int.Parse(Table.Column("ct_competition", "1", 5));
                reason = string.CompareOrdinal(time, Table.Column("ct_competition", "1", 2)) < 0 || string.CompareOrdinal(time, Table.Column("ct_competition", "1", 3)) >= 0 ? 1
                    : string.CompareOrdinal(time, Table.Column("ct_competition", "1", 4)) >= 0 ? 2
                    : user.Weapon < int.Parse(Table.IdWhere("ct_weapon", 2, ArenaMultiple)) ? 7
                    : user.Gold < ArenaGold ? 8
                    : again && user.Diamond < ticket ? 4 : 0;
                if (reason == 0)
                {
                    user.Diamond -= again ? ticket : 0;
                    user.ArenaEntered = now.Date;
                }
            }
            if (reason != 0)
            {
                session.Send("match_enter", new JsonObject { ["result"] = new JsonObject { ["reason"] = reason } });
                return;
            }
            Table.QuickStart(session, new JsonObject { ["roomId"] = ArenaRoom });
            lock (arena)
            {
                arena[session] = new[] { ArenaBullets, 0 };
            }
        }

        /// <summary>A shot at an arena table spends a bullet, the last one ending the match; false once they are spent.</summary>
        public static bool Fired(Session session)
        {
            lock (arena)
            {
                if (!arena.TryGetValue(session, out int[] match) || match[0] == 0 || --match[0] > 0)
                {
                    return match == null || match[0] > 0;
                }
            }
            Task.Delay((int)(EndAfter * 1000)).ContinueWith(_ => ArenaEnd(session));
            return true;
        }

        /// <summary>A catch's items: its gold, and at an arena table the match's score and bullets left.</summary>
        public static JsonArray Items(Session session, int multiple, JsonObject gold)
        {
            JsonArray items = new JsonArray(gold);
            lock (arena)
            {
                if (arena.TryGetValue(session, out int[] match))
                {
                    match[1] += multiple;
                    items.Add(new JsonObject { ["itemId"] = 4, ["itemCount"] = match[1] });
                    items.Add(new JsonObject { ["itemId"] = 5, ["itemCount"] = match[0] });
                }
            }
            return items;
        }

        /// <summary>
        /// The match's result: the score is the player's result of the match's day if its best, the
        /// rank its place among the other players' results of that day, and the reward of the rank's
        /// tier (as the end window shows: 1-3, 4-10, 11-50, 51-100) kept to claim.
        /// </summary>
        private static void ArenaEnd(Session session)
        {
            int score;
            lock (arena)
            {
                if (!arena.Remove(session, out int[] match))
                {
                    return;
                }
                score = match[1];
            }
            // The match over, its table goes: the player leaves it from the end window.
            Table.Leave(session, false);
            UserState user = session.User;
            DateTime day = user.ArenaEntered;
            if (score > user.ArenaScores.GetValueOrDefault(day))
            {
                user.ArenaScores[day] = score;
            }
            int rank = Place(day, score, user);
            if (rank > 0 && rank <= 100)
            {
                long gold = long.Parse(Table.Column("ct_competition_reward", (rank <= 3 ? rank : rank <= 10 ? 4 : rank <= 50 ? 5 : 6).ToString(), 2));
                lock (user.ArenaRewards)
                {
                    user.ArenaRewards.Add((day, rank, gold, false));
                }
            }
            if (score > user.ArenaTopScore)
            {
                user.ArenaTopScore = score;
            }
            session.Send("match_result", new JsonObject
            {
                ["reason"] = 0,
                ["score"] = score,
                ["topScore"] = user.ArenaTopScore,
                ["totalScore"] = score,
                ["rank"] = rank,
            });
        }
    }
}
