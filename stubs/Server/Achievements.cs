// Stand-in of the game server's achievements: main categories, each with its sub-categories of
// goals on the player's state (the level, the gold, the days signed). A goal reached is told once,
// the first of all opening the achievements to the player; it is then claimed once, for its gold and
// points. The info request answers the categories, the chosen main's subs and their goals, each with
// its progress in its title and its state (0 in progress, 1 claimable, 2 claimed).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Achievements
    {
        /// <summary>One achievement: its categories, its title (with {0} for the goal), the value it counts and the goal, its points and gold.</summary>
        private class Goal
        {
            public int Id;
            public int MainId;
            public int SubId;
            public string Title;
            public Func<UserState, long> Value;
            public long Target;
            public int Points;
            public long Gold;
        }

        private static readonly (int MainId, string Name)[] Mains = { (1, "捕鱼成长"), (2, "每日签到") };

        private static readonly (int MainId, int SubId, string Name)[] Subs = { (1, 101, "等级"), (1, 102, "财富"), (2, 201, "累计签到") };

        private static readonly List<Goal> Goals = new List<Goal>
        {
            new Goal { Id = 10101, MainId = 1, SubId = 101, Title = "达到{0}级", Value = u => u.Level, Target = 2, Points = 10, Gold = 1000 },
            new Goal { Id = 10102, MainId = 1, SubId = 101, Title = "达到{0}级", Value = u => u.Level, Target = 5, Points = 20, Gold = 5000 },
            new Goal { Id = 10201, MainId = 1, SubId = 102, Title = "拥有{0}金币", Value = u => u.Gold, Target = 100000, Points = 10, Gold = 2000 },
            new Goal { Id = 20101, MainId = 2, SubId = 201, Title = "签到{0}天", Value = u => u.SignDays, Target = 1, Points = 5, Gold = 500 },
            new Goal { Id = 20102, MainId = 2, SubId = 201, Title = "签到{0}天", Value = u => u.SignDays, Target = 7, Points = 20, Gold = 3000 },
        };

        public static void Register(GameServer server)
        {
            server.On("game_get_achievement_info", Info);
            server.On("game_get_achievement_reward", Claim);
        }

        /// <summary>Tells each goal newly reached (game_get_achievement_detail), opening the achievements at the first.</summary>
        public static void Reach(Session session)
        {
            UserState user = session.User;
            foreach (Goal goal in Goals)
            {
                if (goal.Value(user) < goal.Target || !user.AchievementsReached.Add(goal.Id))
                {
                    continue;
                }
                if (!user.AchievementOpen)
                {
                    user.AchievementOpen = true;
                    session.Send("game_achievement_open", new JsonObject());
                }
                session.Send("game_get_achievement_detail", new JsonObject
                {
                    ["main_id"] = goal.MainId,
                    ["sub_id"] = goal.SubId,
                    ["achievement_point"] = goal.Points,
                    ["icon"] = "icon_gold",
                    ["title"] = string.Format(goal.Title, goal.Target),
                });
            }
        }

        private static int State(UserState user, Goal goal)
        {
            return user.AchievementsClaimed.Contains(goal.Id) ? 2 : user.AchievementsReached.Contains(goal.Id) || goal.Value(user) >= goal.Target ? 1 : 0;
        }

        private static JsonObject Detail(UserState user, Goal goal)
        {
            return new JsonObject
            {
                ["achievement_id"] = goal.Id,
                ["title"] = string.Format(goal.Title, goal.Target) + $"（{Math.Min(goal.Value(user), goal.Target)}/{goal.Target}）",
                ["achievement_point"] = goal.Points,
                ["state"] = State(user, goal),
            };
        }

        /// <summary>The main asked for (the first for 0), its subs and their goals, and the sub asked for (its first for 0).</summary>
        private static void Info(Session session, JsonObject request)
        {
            UserState user = session.User;
            int mainId = (int)request["main_id"] == 0 ? Mains[0].MainId : (int)request["main_id"];
            int subId = (int)request["sub_id"];
            JsonArray mains = new JsonArray();
            foreach ((int id, string name) in Mains)
            {
                mains.Add(new JsonObject { ["main_id"] = id, ["name"] = name });
            }
            JsonArray subs = new JsonArray();
            JsonObject details = new JsonObject();
            JsonArray mainDetails = new JsonArray();
            foreach ((int main, int sub, string name) in Subs)
            {
                if (main != mainId)
                {
                    continue;
                }
                subId = subId == 0 ? sub : subId;
                subs.Add(new JsonObject { ["main_id"] = main, ["sub_id"] = sub, ["name"] = name });
                JsonArray list = new JsonArray();
                foreach (Goal goal in Goals.FindAll(g => g.SubId == sub))
                {
                    list.Add(Detail(user, goal));
                    mainDetails.Add(Detail(user, goal));
                }
                details[sub.ToString()] = list;
            }
            session.Send("game_get_achievement_info", new JsonObject
            {
                ["detailsDict"] = details,
                ["mainAchieveDetails"] = mainDetails,
                ["achieveMains"] = mains,
                ["achieveSubs"] = subs,
                ["main_id"] = mainId,
                ["sub_id"] = subId,
                ["active_achievement_id"] = (int)request["achievement_id"],
            });
        }

        /// <summary>Claims a goal reached and not claimed yet: its gold and points; otherwise code 1.</summary>
        private static void Claim(Session session, JsonObject request)
        {
            UserState user = session.User;
            Goal goal = Goals.Find(g => g.Id == (int)request["achievement_id"]);
            if (goal == null || State(user, goal) != 1)
            {
                session.Send("game_get_achievement_reward", new JsonObject { ["code"] = 1 });
                return;
            }
            user.AchievementsClaimed.Add(goal.Id);
            user.AchievementPoints += goal.Points;
            user.Gold += goal.Gold;
            session.Send("game_get_achievement_reward", new JsonObject
            {
                ["code"] = 0,
                ["rewards"] = new JsonArray(new JsonObject { ["itemId"] = 101, ["itemCount"] = goal.Gold }),
                ["achieveDetail"] = Detail(user, goal),
                ["curAchievementId"] = goal.Id,
                ["addAchievementPoint"] = goal.Points,
            });
        }
    }
}
