// Stand-in of the game server's new player's three-day gift (game get_new_user_3day_gift_*): on
// each of the first three days since sign-up the player claims that day's reward once; the info
// tells the day (0 the first) and whether today's is claimed, or a code once the three days are
// over. The winners' lines are the last claims of every player.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class ThreeDayGift
    {
        /// <summary>Each day's reward: its name as the client reads it, its count, and how a winner's line tells it.</summary>
        private static readonly (string Name, int Count, string Text)[] Days =
        {
            ("user:chip", 5000, "5000金币"),
            ("user:diamond", 20, "20钻石"),
            ("item:13110", 1, "核弹"),
        };

        /// <summary>The winners' lines kept: the last claims, who and what.</summary>
        private const int Lines = 10;
        private static readonly List<(string User, string Reward)> claims = new List<(string, string)>();

        public static void Register(GameServer server)
        {
            server.On("game_get_new_user_3day_gift_info", (session, request) => session.Send("game_get_new_user_3day_gift_info", Info(session.User)));
            server.On("game_get_new_user_3day_gift_leds", Leds);
            server.On("game_get_new_user_3day_gift_reward", Reward);
        }

        /// <summary>The day since sign-up (0 the first), or -1 once the three days are over.</summary>
        private static int Day(UserState user)
        {
            int day = (DateTime.Today - user.SignedUp.Date).Days;
            return day < Days.Length ? day : -1;
        }

        private static JsonObject Info(UserState user)
        {
            int day = Day(user);
            JsonObject result = new JsonObject { ["code"] = day < 0 ? 1 : 0 };
            if (day >= 0)
            {
                result["show_type"] = 0;
                result["reward_day"] = day;
                result["today_state"] = user.GiftDaysClaimed.Contains(day) ? 1 : 0;
            }
            return new JsonObject { ["result"] = result };
        }

        private static void Leds(Session session, JsonObject request)
        {
            JsonArray msgs = new JsonArray();
            lock (claims)
            {
                claims.ForEach(claim => msgs.Add(new JsonObject { ["show_type"] = 0, ["user_name"] = claim.User, ["reward_name"] = claim.Reward }));
            }
            session.Send("game_get_new_user_3day_gift_leds", new JsonObject { ["result"] = new JsonObject { ["msgs"] = msgs } });
        }

        /// <summary>Codes: 0 claimed, 1 today's claimed already or the gift is over.</summary>
        private static void Reward(Session session, JsonObject request)
        {
            UserState user = session.User;
            int day;
            lock (user)
            {
                day = Day(user);
                if (day < 0 || !user.GiftDaysClaimed.Add(day))
                {
                    session.Send("game_get_new_user_3day_gift_reward", new JsonObject { ["result"] = new JsonObject { ["code"] = 1 } });
                    return;
                }
                Mail.Give(user, Days[day].Name, Days[day].Count);
            }
            lock (claims)
            {
                claims.Add((user.Name, Days[day].Text));
                if (claims.Count > Lines)
                {
                    claims.RemoveAt(0);
                }
            }
            session.Send("game_get_new_user_3day_gift_reward", new JsonObject
            {
                ["result"] = new JsonObject
                {
                    ["code"] = 0,
                    ["rewards"] = new JsonArray(new JsonObject { ["name"] = Days[day].Name, ["count"] = Days[day].Count }),
                },
            });
        }
    }
}
