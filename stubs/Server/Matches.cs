// Stand-in of the game server's matches. The room match runs by what the server pushes (its
// countdown, start, scores, ranks and end); its reward is claimed once per connection, the table's
// first place reward of the low match. The arena: its lobby's lists (the champions, yesterday's
// ranking, the player's rewards, each claimed once for its gold), and the match itself, a table of
// the arena room where each shot spends one of the match's bullets and each catch scores its
// multiple; a catch tells the score and the bullets left, and the last bullet ends the match and
// its table a moment later with the player's result and a reward of its tier.
using System.Collections.Generic;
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

        /// <summary>An arena player's bullets left and score.</summary>
        private static readonly Dictionary<Session, int[]> arena = new Dictionary<Session, int[]>();
        private static readonly HashSet<Session> roomMatchClaimed = new HashSet<Session>();

        public static void Register(GameServer server)
        {
            server.On("cmTbMatch_reward", RoomMatchReward);
            server.On("match_info", (session, request) => session.Send("match_info", Info(session.User)));
            server.On("match_list", (session, request) => session.Send("match_list", new JsonObject
            {
                ["rooms"] = new JsonArray(new JsonObject { ["roomId"] = ArenaRoom, ["matchId"] = 1 }),
            }));
            server.On("match_famous", (session, request) => session.Send("match_famous", new JsonObject
            {
                ["famous"] = new JsonArray(new JsonObject { ["date"] = "昨日", ["name"] = "Nemo", ["score"] = 5200 }),
            }));
            server.On("match_info_ystd", (session, request) => session.Send("match_info_ystd", new JsonObject
            {
                ["rank"] = 0,
                ["score"] = 0,
                ["ranks"] = new JsonArray(new JsonObject { ["rank"] = 1, ["name"] = "Nemo", ["score"] = 5200 }),
            }));
            server.On("match_reward_list", (session, request) => session.Send("match_reward_list", RewardList(session.User)));
            server.On("match_reward", ArenaReward);
            server.On("match_enter", ArenaEnter);
            server.Disconnected += session =>
            {
                lock (arena)
                {
                    arena.Remove(session);
                    roomMatchClaimed.Remove(session);
                }
            };
        }

        private static void RoomMatchReward(Session session, JsonObject request)
        {
            UserState user = session.User;
            bool first;
            lock (arena)
            {
                first = roomMatchClaimed.Add(session);
            }
            long gold = long.Parse(Table.Column("ct_timematch_reward", "1", 2));
            if (first)
            {
                user.Gold += gold;
            }
            session.Send("cmTbMatch_reward", new JsonObject
            {
                ["userId"] = user.UserId,
                ["code"] = first ? 0 : 2,
                ["msgGiftItems"] = new JsonArray(new JsonObject { ["id"] = 101, ["count"] = gold }),
            });
        }

        private static JsonObject Info(UserState user)
        {
            return new JsonObject { ["matchId"] = 1, ["topScore"] = user.ArenaTopScore, ["rank"] = user.ArenaTopScore > 0 ? 1 : 0 };
        }

        private static JsonObject RewardList(UserState user)
        {
            JsonArray rewards = new JsonArray();
            lock (user.ArenaRewards)
            {
                for (int i = 0; i < user.ArenaRewards.Count; i++)
                {
                    (int rank, long gold, bool claimed) = user.ArenaRewards[i];
                    rewards.Add(new JsonObject { ["id"] = i, ["date"] = "今日", ["rank"] = rank, ["itemId"] = 101, ["count"] = gold, ["state"] = claimed ? 1 : 0 });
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
                    user.ArenaRewards[id] = (user.ArenaRewards[id].Rank, gold, true);
                    user.Gold += gold;
                }
            }
            session.Send("match_reward", new JsonObject
            {
                ["reason"] = gold > 0 ? 0 : 1,
                ["reward"] = new JsonArray(new JsonObject { ["id"] = 101, ["count"] = gold }),
            });
        }

        /// <summary>Seats the player at an arena table with the match's bullets.</summary>
        private static void ArenaEnter(Session session, JsonObject request)
        {
            Table.QuickStart(session, new JsonObject { ["roomId"] = ArenaRoom });
            lock (arena)
            {
                arena[session] = new[] { ArenaBullets, 0 };
            }
        }

        /// <summary>A shot at an arena table spends a bullet; the last one ends the match.</summary>
        public static void Fired(Session session)
        {
            lock (arena)
            {
                if (!arena.TryGetValue(session, out int[] match) || match[0] == 0 || --match[0] > 0)
                {
                    return;
                }
            }
            Task.Delay((int)(EndAfter * 1000)).ContinueWith(_ => ArenaEnd(session));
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

        /// <summary>The match's result: the rank its score reaches, and the reward of the rank's tier kept to claim.</summary>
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
            int rank = score >= 100 ? 1 : score >= 50 ? 4 : score > 0 ? 11 : 0;
            if (rank > 0)
            {
                long gold = long.Parse(Table.Column("ct_competition_reward", rank == 1 ? "1" : rank == 4 ? "4" : "5", 2));
                lock (user.ArenaRewards)
                {
                    user.ArenaRewards.Add((rank, gold, false));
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
