// Stand-in of the game server's monthly sign-in (month_checkin_fish): a window of thirty days, each
// with its reward, some special, some doubled from a VIP level on. The player signs once a day, for
// the next day of the window, and gets that day's reward; after the thirtieth the window starts
// again; a day's wing is worn for its hours. A second sign the same day is refused.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Sign
    {
        /// <summary>Each day's reward: "user:chip", "user:diamond" or 10000 + the item id, and its count (a wing's in hours).</summary>
        private static readonly (string Item, int Count)[] Days =
        {
            ("user:chip", 1000), ("13101", 2), ("user:chip", 2000), ("13102", 2), ("user:diamond", 10), ("13103", 1), ("13901", 72),
            ("user:chip", 3000), ("13101", 3), ("user:chip", 4000), ("13102", 3), ("user:diamond", 20), ("13104", 1), ("13110", 1),
            ("user:chip", 5000), ("13101", 4), ("user:chip", 6000), ("13102", 4), ("user:diamond", 30), ("13103", 2), ("13902", 72),
            ("user:chip", 8000), ("13101", 5), ("user:chip", 10000), ("13102", 5), ("user:diamond", 40), ("13104", 2), ("13110", 2),
            ("user:chip", 20000), ("13903", 168),
        };

        /// <summary>The special days (one-based), shown on their own card.</summary>
        private static readonly HashSet<int> Special = new HashSet<int> { 7, 14, 21, 28, 30 };

        /// <summary>The doubled days (one-based) and the VIP level from which each is doubled.</summary>
        private static readonly Dictionary<int, int> Doubles = new Dictionary<int, int> { { 3, 1 }, { 10, 2 }, { 17, 3 }, { 24, 4 }, { 29, 5 } };

        public static void Register(GameServer server)
        {
            server.On("month_checkin_fish_update_new", (session, request) => session.Send("month_checkin_fish_update_new", Window(session.User)));
            server.On("month_checkin_fish_checkin_new", CheckIn);
        }

        /// <summary>The days of the window signed: thirty on the day the last was signed, else the days since it started.</summary>
        public static int Signed(UserState user)
        {
            int days = user.SignDays % Days.Length;
            return days == 0 && user.SignDays > 0 && Login.SignedToday(user) ? Days.Length : days;
        }

        private static JsonObject Window(UserState user)
        {
            JsonArray items = new JsonArray();
            JsonArray counts = new JsonArray();
            JsonArray especial = new JsonArray();
            JsonObject doubles = new JsonObject();
            for (int day = 1; day <= Days.Length; day++)
            {
                items.Add(Days[day - 1].Item);
                counts.Add(Days[day - 1].Count);
                especial.Add(Special.Contains(day) ? 1 : 0);
            }
            foreach (KeyValuePair<int, int> day in Doubles)
            {
                doubles[day.Key.ToString()] = day.Value;
            }
            return new JsonObject
            {
                ["days"] = Signed(user),
                ["isCheckined"] = Login.SignedToday(user) ? 1 : 0,
                ["items"] = items,
                ["count"] = counts,
                ["especial"] = especial,
                ["doubles"] = doubles,
            };
        }

        /// <summary>Signs today for the next day of the window and gives its reward, doubled at the day's VIP level.</summary>
        private static void CheckIn(Session session, JsonObject request)
        {
            UserState user = session.User;
            if (Login.SignedToday(user))
            {
                session.Send("month_checkin_fish_checkin_new", new JsonObject { ["code"] = 1 });
                return;
            }
            int day = user.SignDays % Days.Length + 1;
            (string item, int count) = Days[day - 1];
            if (Doubles.TryGetValue(day, out int vip) && user.VipLevel >= vip)
            {
                count *= 2;
            }
            int itemId = item == "user:chip" ? 101 : item == "user:diamond" ? 102 : int.Parse(item) - 10000;
            if (itemId == 101)
            {
                user.Gold += count;
            }
            else if (itemId == 102)
            {
                user.Diamond += count;
            }
            else if (itemId > 3900 && itemId < 4000)
            {
                // A wing for that many hours, on from now or from its expiry.
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                lock (user)
                {
                    user.Wings[itemId] = Math.Max(now, user.Wings.GetValueOrDefault(itemId)) + count * 3600L;
                }
                session.Send("game_update_wing_info", Wings.Info(user));
            }
            else
            {
                user.Items[itemId] = user.Items.GetValueOrDefault(itemId) + count;
            }
            user.SignDays++;
            user.LastSigned = DateTime.Today;
            session.Send("month_checkin_fish_checkin_new", new JsonObject
            {
                ["code"] = 0,
                ["items"] = new JsonArray(new JsonObject { ["id"] = itemId, ["count"] = count }),
            });
            session.Send("module_tip_update", new JsonObject { ["modules"] = new JsonObject { ["checkin"] = 0 } });
            Achievements.Reach(session);
        }
    }
}
