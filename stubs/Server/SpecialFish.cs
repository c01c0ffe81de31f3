// Stand-in of the game server's special fish: a caught one gives its catcher its power, told
// before the catch itself. The drill crab (1401) gives a drill that waits for the player's aim,
// runs from the seat's cannon that way at its speed, bouncing off the screen's edges, tries each
// fish it passes, then stops and explodes; the hammer (1402) falls on the middle of the screen; the
// bomb fish (140201, of 1402's kind) spreads bombs that burst in turn; the dragon plate (1410)
// spins to one of its scores, which times the weapon's multiple is its gain. A burst reaches the
// ordinary fish (kinds up to 1200, as the client shows their gold) around its point and catches
// each by the table's catch rule, at the catching weapon; its chips go to the balance.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace FishServer
{
    public static class SpecialFish
    {
        /// <summary>The drill's speed (UI pixels a second), its run, and the steps it tries the fish at.</summary>
        private const double DrillSpeed = 600;
        private const double DrillSeconds = 4;
        private const double DrillStep = 0.1;
        /// <summary>The UI's size and the seat's cannon (fractions of the screen), where the drill sets off.</summary>
        private const double UiWidth = 1136, UiHeight = 640;
        private const double CannonX = 0.25, CannonY = 60 / UiHeight;
        /// <summary>How long the hammer rises before it falls, and between two bombs' bursts.</summary>
        private const int HammerMilliseconds = 1500;
        private const int BombMilliseconds = 1000;
        private const int Bombs = 3;
        /// <summary>The dragon plate's scores, in the order of its slots.</summary>
        private static readonly int[] PlateScores = { 10, 20, 30, 40, 50, 60, 80, 100 };

        private static readonly Random random = new Random();

        /// <summary>The drills caught and not fired yet: the drill crab's id and the catching weapon.</summary>
        private static readonly Dictionary<Session, (int FishId, int WeaponId)> drills = new Dictionary<Session, (int, int)>();

        public static void Register(GameServer server)
        {
            server.On("drill_fire", FireDrill);
            server.Disconnected += session =>
            {
                lock (drills)
                {
                    drills.Remove(session);
                }
            };
        }

        /// <summary>A fish of that kind was caught at that weapon: its power, if it has one, is told and played.</summary>
        public static void Caught(Session session, int fishId, string kind, int weaponId)
        {
            UserState user = session.User;
            switch (kind)
            {
                case "1401":
                    lock (drills)
                    {
                        drills[session] = (fishId, weaponId);
                    }
                    session.Send("drill_get", new JsonObject { ["userId"] = user.UserId, ["seatId"] = 1, ["fishId"] = fishId });
                    break;
                case "1402":
                    session.Send("drammer_get", new JsonObject { ["seatId"] = 1, ["fishId"] = fishId });
                    Task.Delay(HammerMilliseconds).ContinueWith(_ =>
                    {
                        if (Table.Playing(session))
                        {
                            Dictionary<int, long> caught = Burst(session, 0.5, 0.5, 3, weaponId);
                            session.Send("drammer_fire", new JsonObject { ["seatId"] = 1, ["gain"] = Sum(caught), ["items"] = Items(caught), ["weaponId"] = weaponId });
                        }
                    });
                    break;
                case "140201":
                    session.Send("sbomb_get", new JsonObject { ["seatId"] = 1, ["fishId"] = fishId, ["burstTimes"] = Bombs });
                    JsonArray locs = new JsonArray();
                    for (int i = 0; i < Bombs; i++)
                    {
                        locs.Add(new JsonArray(0.2 + random.NextDouble() * 0.6, 0.25 + random.NextDouble() * 0.5));
                    }
                    session.Send("sbomb_locs", new JsonObject { ["locs"] = locs });
                    _ = BurstBombs(session, locs, weaponId);
                    break;
                case "1410":
                    int index = random.Next(PlateScores.Length);
                    long gain = PlateScores[index] * long.Parse(Table.Column("ct_weapon", weaponId.ToString(), 2));
                    user.Gold += gain;
                    session.Send("dragonplate_get", new JsonObject
                    {
                        ["seatId"] = 1,
                        ["fishId"] = fishId,
                        ["scores"] = new JsonArray(Array.ConvertAll(PlateScores, score => (JsonNode)score)),
                        ["index"] = index,
                        ["gain"] = gain,
                    });
                    break;
            }
        }

        /// <summary>The bombs burst one after the other, each where it lies, while the player stays.</summary>
        private static async Task BurstBombs(Session session, JsonArray locs, int weaponId)
        {
            foreach (JsonNode loc in locs)
            {
                await Task.Delay(BombMilliseconds);
                if (!Table.Playing(session))
                {
                    return;
                }
                Dictionary<int, long> caught = Burst(session, (double)loc[0], (double)loc[1], 1.5, weaponId);
                session.Send("sbomb_burst", new JsonObject { ["seatId"] = 1, ["weaponId"] = weaponId, ["items"] = Items(caught), ["loc"] = loc.DeepClone(), ["gain"] = Sum(caught) });
            }
        }

        /// <summary>The player's aim (x, y in fractions of the screen) at the drill it holds.</summary>
        private static void FireDrill(Session session, JsonObject request)
        {
            double x = (double)request["x"], y = (double)request["y"];
            int drillFishId = (int)request["drillFishId"];
            (int FishId, int WeaponId) drill;
            bool held;
            lock (drills)
            {
                held = drills.TryGetValue(session, out drill) && drill.FishId == drillFishId && drills.Remove(session);
            }
            session.Send("drill_fire", new JsonObject { ["reason"] = held ? 0 : 1, ["seatId"] = 1, ["x"] = x, ["y"] = y, ["drillFishId"] = drillFishId });
            if (held)
            {
                _ = RunDrill(session, x, y, drillFishId, drill.WeaponId);
            }
        }

        /// <summary>
        /// The drill goes from the cannon towards the aim, tries each fish it passes once, then
        /// stops and explodes where it is; its gain is all it caught. It ends when the player leaves.
        /// </summary>
        private static async Task RunDrill(Session session, double x, double y, int drillFishId, int weaponId)
        {
            // In UI pixels from the middle of the screen.
            double px = (CannonX - 0.5) * UiWidth, py = (CannonY - 0.5) * UiHeight;
            double dx = (x - CannonX) * UiWidth, dy = (y - CannonY) * UiHeight;
            double length = Math.Max(0.001, Math.Sqrt(dx * dx + dy * dy));
            dx *= DrillSpeed / length;
            dy *= DrillSpeed / length;
            HashSet<int> tried = new HashSet<int>();
            long gain = 0;
            for (double t = 0; t < DrillSeconds; t += DrillStep)
            {
                await Task.Delay((int)(DrillStep * 1000));
                if (!Table.Playing(session))
                {
                    return;
                }
                px += dx * DrillStep;
                py += dy * DrillStep;
                if (Math.Abs(px) > UiWidth / 2)
                {
                    dx = -dx;
                    px = Math.Clamp(px, -UiWidth / 2, UiWidth / 2);
                }
                if (Math.Abs(py) > UiHeight / 2)
                {
                    dy = -dy;
                    py = Math.Clamp(py, -UiHeight / 2, UiHeight / 2);
                }
                foreach (int fishId in Table.FishNear(session, px / UiWidth + 0.5, py / UiHeight + 0.5, 0.6))
                {
                    if (!tried.Add(fishId) || Table.KindOf(session, fishId) > 1200)
                    {
                        continue;
                    }
                    long gold = Table.Hit(session, fishId, weaponId);
                    gain += gold;
                    session.Send("drill_hit", new JsonObject
                    {
                        ["seatId"] = 1,
                        ["fishId"] = fishId,
                        ["isCatched"] = gold > 0 ? 1 : 0,
                        ["items"] = new JsonArray(new JsonObject { ["itemId"] = 1, ["itemCount"] = gold }),
                        ["weaponId"] = weaponId,
                    });
                }
            }
            session.Send("drill_over", new JsonObject { ["seatId"] = 1, ["drillFishId"] = drillFishId });
            double ex = px / UiWidth + 0.5, ey = py / UiHeight + 0.5;
            Dictionary<int, long> caught = Burst(session, ex, ey, 2, weaponId);
            session.Send("drill_explode", new JsonObject
            {
                ["userId"] = session.User.UserId,
                ["seatId"] = 1,
                ["x"] = ex,
                ["y"] = ey,
                ["items"] = Items(caught),
                ["gain"] = gain + Sum(caught),
                ["drillFishId"] = drillFishId,
                ["weaponId"] = weaponId,
            });
        }

        /// <summary>The ordinary fish within that radius (view units) of a point, each caught by the table's rule: their chips by fish id.</summary>
        private static Dictionary<int, long> Burst(Session session, double x, double y, double radius, int weaponId)
        {
            Dictionary<int, long> caught = new Dictionary<int, long>();
            foreach (int fishId in Table.FishNear(session, x, y, radius))
            {
                long gold = Table.KindOf(session, fishId) <= 1200 ? Table.Hit(session, fishId, weaponId) : 0;
                if (gold > 0)
                {
                    caught[fishId] = gold;
                }
            }
            return caught;
        }

        private static JsonObject Items(Dictionary<int, long> caught)
        {
            JsonObject items = new JsonObject();
            foreach (KeyValuePair<int, long> fish in caught)
            {
                items[fish.Key.ToString()] = fish.Value;
            }
            return items;
        }

        private static long Sum(Dictionary<int, long> caught)
        {
            long sum = 0;
            foreach (long gold in caught.Values)
            {
                sum += gold;
            }
            return sum;
        }
    }
}
