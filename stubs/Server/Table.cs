// Stand-in of the game server's tables. Quick start seats the player at a table of its own in the
// room asked for (or the best its weapon and gold allow): the table's clock, then a fish group
// every few seconds from the shipped tracks, a boss's or special fish's after each round of the
// others, in turn. A shot costs the weapon's cost in gold; a bullet's hit catches the fish with
// the chance 1 / its multiple and wins the multiple times the weapon's multiple, in gold (a boss's
// over its rounds of explosions), and the multiple in experience (each level reached has its
// reward); a special fish also gives its power (SpecialFish). A player left with less gold than
// the cheapest shot is bankrupt. The weapon played changes up to the one unlocked, and the next is
// unlocked for diamonds; the cannon changes among those the player owns. Caught bosses fill a
// jackpot, drawn for one of its prizes. A chat emoji goes to the table. Leaving sends the player
// back to the lobby.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;

namespace FishServer
{
    public static class Table
    {
        /// <summary>Seconds between two fish groups.</summary>
        public static double GroupEvery = 4;

        private static readonly Random random = new Random();

        /// <summary>Whether a boss or special fish group has its turn at the tables (a test may choose).</summary>
        public static Func<string, bool> HasTurn = track => true;

        /// <summary>Whether a hit catches a fish of that multiple: with the chance 1 / multiple (a test may decide).</summary>
        public static Func<int, bool> Catches = multiple => random.Next(Math.Max(1, multiple)) == 0;

        /// <summary>The item id of gold among prizes and rewards.</summary>
        private const int GoldItem = 101;

        /// <summary>The rounds of a boss's explosions after its catch.</summary>
        private const int BossRounds = 3;
        private static Dictionary<string, List<string[]>> tables;

        /// <summary>A player's table: its clock, its fish (id → kind, entry and leaving time, path, seconds frozen) and the bullets in flight.</summary>
        private class State
        {
            public int RoomId;
            public int TableRoomId;
            public double Start;
            public int NextFishId = 1;
            public int NextTrack;
            public readonly Dictionary<int, double[]> Fishes = new Dictionary<int, double[]>();
            public readonly Dictionary<int, int> Bullets = new Dictionary<int, int>();
            /// <summary>A caught boss's gold, what its rounds paid so far, and its rounds played.</summary>
            public readonly Dictionary<int, long[]> Bosses = new Dictionary<int, long[]>();
            public Timer Groups;
        }

        private static readonly Dictionary<Session, State> playing = new Dictionary<Session, State>();

        public static void Register(GameServer server)
        {
            server.On("quick_start", QuickStart);
            server.On("table_call_fire", Fire);
            server.On("table_call_catch", Catch);
            server.On("table_call_leave", (session, request) => Leave(session, true));
            server.On("table_call_gchg", ChangeMultiple);
            server.On("table_call_bossExplode", BossExplode);
            server.On("game_chgGunCrg", ChangeGun);
            server.On("lottery_task", Draw);
            server.On("table_call_gup", Upgrade);
            server.On("table_chat", (session, request) => session.Send("table_chat", new JsonObject { ["seatId"] = 1, ["msg"] = (string)request["msg"] }));
            server.Disconnected += session => Leave(session, false);
        }

        internal static void QuickStart(Session session, JsonObject request)
        {
            UserState user = session.User;
            int roomId = (int?)request["roomId"] ?? 0;
            if (roomId <= 0)
            {
                // The best room the player may enter.
                roomId = 28001;
                foreach (JsonNode room in Login.Rooms())
                {
                    if (user.Weapon >= (int)room["minWeapon"] && user.Gold >= long.Parse(room["minGold"].ToString()))
                    {
                        roomId = (int)room["roomId"];
                    }
                }
            }
            Leave(session, false);
            State table = new State { RoomId = roomId, TableRoomId = roomId * 10000 + 1, Start = Now() };
            lock (playing)
            {
                playing[session] = table;
            }
            session.Send("quick_start", new JsonObject { ["reason"] = 0 });
            session.Send("table_info", new JsonObject
            {
                ["nowServerTime"] = Now(),
                ["tStartTime"] = table.Start,
                ["roomId"] = table.TableRoomId,
                ["tableId"] = 1,
                ["seatId"] = 1,
                ["players"] = new JsonArray(new JsonObject
                {
                    ["userId"] = user.UserId,
                    ["seatId"] = 1,
                    ["uLv"] = user.Level,
                    ["gold"] = user.Gold,
                    ["gLv"] = user.Weapon,
                    ["maxGLv"] = user.Weapon,
                    ["crgId"] = user.Cannon,
                }),
            });
            Activities.Seated(session);
            table.Groups = new Timer(_ => AddGroup(session, table), null, TimeSpan.Zero, TimeSpan.FromSeconds(GroupEvery));
        }

        /// <summary>The fish of that track come in now at the player's table (a summon).</summary>
        public static void Summon(Session session, string track)
        {
            State table = TableOf(session);
            if (table != null)
            {
                AddGroup(session, table, track);
            }
        }

        /// <summary>
        /// The next track's fish come in now (or that track's), numbered on from the table's last
        /// fish: the ordinary tracks in turn, and after each round of them one of the boss and
        /// special fish tracks, in turn.
        /// </summary>
        private static void AddGroup(Session session, State table, string track = null)
        {
            List<string[]> tracks = Rows("ct_fish_track");
            List<string> names = new List<string>();
            List<string> specials = new List<string>();
            foreach (string[] row in tracks)
            {
                bool special = row[0].Contains("boss") || row[0].Contains("special");
                List<string> list = special ? specials : names;
                if (!list.Contains(row[0]) && (!special || HasTurn(row[0])))
                {
                    list.Add(row[0]);
                }
            }
            JsonObject group;
            lock (table)
            {
                string name = track;
                if (name == null)
                {
                    int turn = table.NextTrack % (names.Count + 1), round = table.NextTrack++ / (names.Count + 1);
                    name = turn < names.Count || specials.Count == 0 ? names[turn % names.Count] : specials[round % specials.Count];
                }
                double enter = Now() - table.Start;
                int first = table.NextFishId;
                foreach (string[] row in tracks)
                {
                    if (row[0] == name)
                    {
                        double delay = double.Parse(row[3], CultureInfo.InvariantCulture);
                        table.Fishes[table.NextFishId++] = new[] { int.Parse(row[1]), enter + delay, enter + delay + PathTime(row[2]), int.Parse(row[2]), 0 };
                    }
                }
                group = new JsonObject { ["grpId"] = name, ["fStartId"] = first, ["enT"] = enter };
            }
            session.Send("add_group", new JsonObject { ["groups"] = new JsonArray(group) });
        }

        private static void Fire(Session session, JsonObject request)
        {
            State table = TableOf(session);
            UserState user = session.User;
            int weaponId = (int)request["wpId"];
            int bulletId = (int)request["fireId"];
            long cost = long.Parse(Column("ct_weapon", weaponId.ToString(), 1));
            // 4: the arena match's bullets are spent.
            int reason = table == null ? 2 : weaponId > user.Weapon ? 3 : user.Gold < cost ? 1 : !Matches.Fired(session) ? 4 : 0;
            if (reason == 0)
            {
                lock (table)
                {
                    user.Gold -= cost;
                    table.Bullets[bulletId] = weaponId;
                }
                Newbie.Fired(session, cost);
            }
            session.Send("fire_response", new JsonObject
            {
                ["reason"] = reason,
                ["bulletId"] = bulletId,
                ["gold"] = reason == 0 ? cost : 0,
                ["totalGold"] = user.Gold,
                ["weaponId"] = weaponId,
            });
            // Gold below the lowest weapon's cost: bankrupt.
            if (reason == 0 && user.Gold < long.Parse(Rows("ct_weapon")[0][1]))
            {
                session.Send("bkrpt", new JsonObject { ["seatId"] = 1 });
                Activities.Bankrupt(session);
                Benefit.Bankrupt(session);
            }
        }

        private static void Catch(Session session, JsonObject request)
        {
            State table = TableOf(session);
            int bulletId = (int)request["bulletId"];
            int fishId = (int)request["fishId"];
            Action<int> failed = reason => session.Send("catch_failed", new JsonObject { ["reason"] = reason, ["fishId"] = fishId, ["bulletId"] = bulletId });
            int weaponId;
            if (table == null)
            {
                failed(2);
                return;
            }
            lock (table)
            {
                if (!table.Bullets.Remove(bulletId, out weaponId))
                {
                    failed(2);
                    return;
                }
                int reason = TryCatch(session, table, fishId, weaponId, out string kind, out int multiple, out long gold);
                if (reason != 0)
                {
                    failed(reason);
                    return;
                }
                string type = Column("ct_fish", kind, 1);
                if (type == "3")
                {
                    // A boss: its gold is paid over its rounds of explosions, and a ninth of it
                    // goes to the jackpot it counts towards; the catch's items carry it for the
                    // client's jackpot, shown without being paid again (ct_fish's coin effects).
                    table.Bosses[fishId] = new long[] { gold, 0, 0 };
                    session.User.LotteryFish++;
                    session.User.LotteryPool += gold / 9;
                    session.Send("catch_boss", new JsonObject
                    {
                        ["seatId"] = 1,
                        ["fId"] = fishId,
                        ["weaponId"] = weaponId,
                        ["items"] = Activities.Dropped(session, type, Bag.Crystals(session.User, type, new JsonArray(new JsonObject { ["itemId"] = 1, ["itemCount"] = gold }))),
                        ["rounds"] = BossRounds - 1,
                        ["gain"] = gold,
                        ["isCarrierBall"] = false,
                        ["awake_round"] = BossRounds + 1,
                    });
                    return;
                }
                Activities.Caught(session, fishId);
                SpecialFish.Caught(session, fishId, kind, weaponId);
                session.Send("catch_success", new JsonObject
                {
                    ["seatId"] = 1,
                    ["bulletId"] = bulletId,
                    ["fishId"] = fishId,
                    ["weaponId"] = weaponId,
                    ["items"] = Activities.Dropped(session, type, Bag.Crystals(session.User, type, Matches.Items(session, multiple, new JsonObject { ["itemId"] = 1, ["itemCount"] = gold }))),
                    ["dirx"] = (double?)request["x"] ?? 0,
                    ["diry"] = (double?)request["y"] ?? 0,
                });
            }
        }

        /// <summary>
        /// A caught boss's round: the ordinary fish its explosion reaches die (not another boss or
        /// special fish, whose catch has its own play), and the round pays its share of the boss's
        /// gold, the last round the rest.
        /// </summary>
        private static void BossExplode(Session session, JsonObject request)
        {
            State table = TableOf(session);
            int bossId = (int)request["fId"];
            JsonObject caught = new JsonObject();
            long chip;
            int round;
            lock (table)
            {
                if (!table.Bosses.TryGetValue(bossId, out long[] boss))
                {
                    return;
                }
                round = (int)++boss[2];
                chip = round < BossRounds ? boss[0] / BossRounds : boss[0] - boss[1];
                boss[1] += chip;
                if (round >= BossRounds)
                {
                    table.Bosses.Remove(bossId);
                }
                foreach (JsonNode id in request["fishes"].AsArray())
                {
                    if (table.Fishes.TryGetValue((int)id, out double[] fish) && fish[0] <= 1200 && table.Fishes.Remove((int)id))
                    {
                        caught[((int)id).ToString()] = new JsonArray(new JsonObject { ["itemId"] = 1, ["itemCount"] = 0 });
                    }
                }
            }
            session.Send("round_catch_gain", new JsonObject { ["seatId"] = 1, ["fId"] = bossId, ["round"] = round, ["chip"] = chip, ["catchFishes"] = caught });
        }

        /// <summary>What each level reached gives besides its diamonds: a lock and a freeze.</summary>
        private static readonly int[] LevelItems = { 3101, 3102 };

        /// <summary>A catch's experience; each level it reaches is told with its reward, then the achievements reached.</summary>
        private static void GainExp(Session session, int exp)
        {
            UserState user = session.User;
            user.Exp += exp;
            foreach (string[] level in Rows("ct_user_level"))
            {
                int number = int.Parse(level[0]);
                if (number > user.Level && user.Exp >= int.Parse(level[2]))
                {
                    int diamonds = int.Parse(level[3]);
                    user.Level = number;
                    user.Diamond += diamonds;
                    foreach (int item in LevelItems)
                    {
                        user.Items[item] = user.Items.GetValueOrDefault(item) + 1;
                    }
                    session.Send("lvup", new JsonObject
                    {
                        ["userId"] = user.UserId,
                        ["uLv"] = number,
                        ["gain"] = new JsonObject { ["chip"] = 0, ["dmd"] = diamonds, ["items"] = new JsonObject { ["3101"] = 1, ["3102"] = 1 } },
                    });
                }
            }
            Achievements.Reach(session);
        }

        /// <summary>
        /// The jackpot's draw at that grade, once enough bosses were caught and the pool reaches the
        /// grade's threshold: one of its six prizes, at random; the jackpot starts again.
        /// </summary>
        private static void Draw(Session session, JsonObject request)
        {
            UserState user = session.User;
            int grade = (int?)request["level"] ?? 0;
            string[] row = Row("ct_lottery", grade.ToString());
            bool due = row != null && user.LotteryFish >= 5 && user.LotteryPool >= long.Parse(row[19]);
            int prize = random.Next(1, 7);
            if (due)
            {
                int item = int.Parse(row[prize]);
                int count = int.Parse(row[12 + prize]);
                if (item == GoldItem)
                {
                    user.Gold += count;
                }
                else
                {
                    user.Items[item] = user.Items.GetValueOrDefault(item) + count;
                }
                user.LotteryFish = 0;
                user.LotteryPool = 0;
            }
            session.Send("lottery_task", new JsonObject
            {
                ["reason"] = due ? 0 : 1,
                ["userId"] = user.UserId,
                ["seatId"] = 1,
                ["reward"] = new JsonObject { ["level"] = grade, ["prize"] = prize },
            });
        }

        /// <summary>The jackpot's grades (ct_lottery ids) the player may draw now, as "1,2"; "" for none.</summary>
        public static string LotteryGrades(UserState user)
        {
            List<string> grades = Rows("ct_lottery").FindAll(row => user.LotteryFish >= 5 && user.LotteryPool >= long.Parse(row[19])).ConvertAll(row => row[0]);
            return string.Join(",", grades);
        }

        /// <summary>The cannon changes to one the player owns; at a table, the table sees it.</summary>
        private static void ChangeGun(Session session, JsonObject request)
        {
            UserState user = session.User;
            int cannon = (int)request["crgId"];
            int reason = Wings.Cannons(user).Contains(cannon) ? 0 : 1;
            if (reason == 0)
            {
                user.Cannon = cannon;
            }
            JsonObject answer = new JsonObject { ["reason"] = reason, ["userId"] = user.UserId, ["seatId"] = 1, ["crgId"] = cannon };
            session.Send("game_chgGunCrg", answer);
            if (TableOf(session) != null)
            {
                session.Send("chgGunCrg", answer.DeepClone().AsObject());
            }
        }

        /// <summary>The weapon played changes; one above the unlocked one is refused.</summary>
        private static void ChangeMultiple(Session session, JsonObject request)
        {
            int weaponId = (int)request["gLv"];
            session.Send("gchg", new JsonObject { ["reason"] = weaponId > session.User.Weapon ? 1 : 0, ["seatId"] = 1, ["gLv"] = weaponId });
        }

        /// <summary>The next weapon unlocked for its diamonds, with its gold award; refused without the diamonds.</summary>
        private static void Upgrade(Session session, JsonObject request)
        {
            UserState user = session.User;
            string[] unlock = Row("ct_weapon_unlock", user.Weapon.ToString());
            int cost = unlock == null ? 0 : int.Parse(unlock[2]);
            if (unlock == null || user.Diamond < cost)
            {
                session.Send("gup", new JsonObject { ["reason"] = 1, ["seatId"] = 1, ["gLv"] = user.Weapon });
                return;
            }
            int award = int.Parse(unlock[3]);
            user.Diamond -= cost;
            user.Gold += award;
            user.Weapon = int.Parse(unlock[1]);
            session.Send("gup", new JsonObject
            {
                ["reason"] = 0,
                ["seatId"] = 1,
                ["gLv"] = user.Weapon,
                ["consume"] = new JsonObject { ["dmd"] = cost },
                ["gain"] = new JsonObject { ["chip"] = award },
            });
        }

        /// <summary>The player leaves its table; asked for, the client is told and goes back to the lobby.</summary>
        internal static void Leave(Session session, bool told)
        {
            State table;
            lock (playing)
            {
                if (playing.Remove(session, out table))
                {
                    table.Groups.Dispose();
                }
            }
            if (told && session.User != null)
            {
                session.Send("leave", new JsonObject { ["userId"] = session.User.UserId, ["seatId"] = 1, ["isForce"] = true });
            }
        }

        /// <summary>Whether the player sits at a table.</summary>
        public static bool Playing(Session session)
        {
            return TableOf(session) != null;
        }

        /// <summary>The table the player sits at, told apart from any later one; null when none.</summary>
        public static object Current(Session session)
        {
            return TableOf(session);
        }

        /// <summary>The fish stop for that long from now: they leave that much later. Gives now.</summary>
        public static double Freeze(Session session, double seconds)
        {
            State table = TableOf(session);
            lock (table)
            {
                foreach (double[] fish in table.Fishes.Values)
                {
                    fish[2] += seconds;
                    fish[4] += seconds;
                }
            }
            return Now();
        }

        /// <summary>
        /// A skill's hit on a fish of the player's table, caught by the same rule as a shot, at the
        /// multiple of the player's weapon (or of that weapon): the gold it brings (added to the
        /// balance), or 0.
        /// </summary>
        public static long Hit(Session session, int fishId, int weaponId = 0)
        {
            State table = TableOf(session);
            UserState user = session.User;
            if (table == null)
            {
                return 0;
            }
            lock (table)
            {
                return TryCatch(session, table, fishId, weaponId > 0 ? weaponId : user.Weapon, out _, out _, out long gold) == 0 ? gold : 0;
            }
        }

        /// <summary>The kind of a fish at the player's table, or 0 when it is not there.</summary>
        public static int KindOf(Session session, int fishId)
        {
            State table = TableOf(session);
            if (table == null)
            {
                return 0;
            }
            lock (table)
            {
                return table.Fishes.TryGetValue(fishId, out double[] fish) ? (int)fish[0] : 0;
            }
        }

        /// <summary>
        /// A hit at that weapon on a fish of the table (locked by the caller): caught with the chance
        /// of its multiple, it goes, its gold is added and its experience gained. The reason: 0
        /// caught, 1 missed, 3 no such fish swimming.
        /// </summary>
        private static int TryCatch(Session session, State table, int fishId, int weaponId, out string kind, out int multiple, out long gold)
        {
            kind = null;
            multiple = 0;
            gold = 0;
            double time = Now() - table.Start;
            if (!table.Fishes.TryGetValue(fishId, out double[] fish) || time < fish[1] || time > fish[2])
            {
                return 3;
            }
            kind = ((int)fish[0]).ToString();
            multiple = int.Parse(Column("ct_fish", kind, 2));
            if (!Catches(multiple))
            {
                return 1;
            }
            table.Fishes.Remove(fishId);
            gold = multiple * long.Parse(Column("ct_weapon", weaponId.ToString(), 2));
            session.User.Gold += gold;
            GainExp(session, multiple);
            return 0;
        }

        /// <summary>
        /// The fish of the player's table now within that radius (in the view's units, 11.36 by 6.4
        /// on the design screen) of a point given in fractions of the screen, as the client sends it.
        /// </summary>
        public static List<int> FishNear(Session session, double x, double y, double radius)
        {
            List<int> near = new List<int>();
            State table = TableOf(session);
            if (table == null)
            {
                return near;
            }
            double px = (x - 0.5) * 11.36, py = (y - 0.5) * 6.4;
            lock (table)
            {
                double time = Now() - table.Start;
                foreach (KeyValuePair<int, double[]> fish in table.Fishes)
                {
                    double[] f = fish.Value;
                    if (time < f[1] || time > f[2])
                    {
                        continue;
                    }
                    // Along the path's lines, at even speed between two points.
                    double swum = Math.Max(0, time - f[1] - f[4]);
                    string pathId = ((int)f[3]).ToString();
                    string[] points = Column("ct_fish_path", pathId, 1).Split(';');
                    string[] times = Column("ct_fish_path", pathId, 2).Split(',');
                    int i = 1;
                    while (i < times.Length - 1 && double.Parse(times[i], CultureInfo.InvariantCulture) < swum)
                    {
                        i++;
                    }
                    double t0 = double.Parse(times[i - 1], CultureInfo.InvariantCulture), t1 = double.Parse(times[i], CultureInfo.InvariantCulture);
                    double k = Math.Clamp((swum - t0) / Math.Max(0.001, t1 - t0), 0, 1);
                    string[] a = points[i - 1].Split(','), b = points[i].Split(',');
                    double fx = Lerp(a[0], b[0], k), fy = Lerp(a[1], b[1], k);
                    if ((fx - px) * (fx - px) + (fy - py) * (fy - py) <= radius * radius)
                    {
                        near.Add(fish.Key);
                    }
                }
            }
            return near;
        }

        private static double Lerp(string from, string to, double k)
        {
            double a = double.Parse(from, CultureInfo.InvariantCulture);
            return a + (double.Parse(to, CultureInfo.InvariantCulture) - a) * k;
        }

        private static State TableOf(Session session)
        {
            lock (playing)
            {
                playing.TryGetValue(session, out State table);
                return table;
            }
        }

        public static double Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
        }

        /// <summary>How long a fish swims that path: the time of its last point.</summary>
        private static double PathTime(string pathId)
        {
            string times = Column("ct_fish_path", pathId, 2);
            return double.Parse(times.Substring(times.LastIndexOf(',') + 1), CultureInfo.InvariantCulture);
        }

        public static string Column(string table, string id, int column)
        {
            string[] row = Row(table, id);
            return row != null ? row[column] : throw new InvalidDataException(table + " has no row " + id);
        }

        /// <summary>The ids (first column) of a shipped table's rows.</summary>
        public static List<string> Ids(string table)
        {
            return Rows(table).ConvertAll(row => row[0]);
        }

        /// <summary>The id of the first row of a shipped table whose column holds that value, or null.</summary>
        public static string IdWhere(string table, int column, string value)
        {
            return Rows(table).Find(row => row[column] == value)?[0];
        }

        /// <summary>The row of that id (first column) of a shipped table, or null.</summary>
        private static string[] Row(string table, string id)
        {
            return Rows(table).Find(row => row[0] == id);
        }

        /// <summary>
        /// The rows of a table of the shipped config bundle, the same the client reads: sections
        /// "### name", then a header line and tab-separated rows.
        /// </summary>
        private static List<string[]> Rows(string table)
        {
            if (tables == null)
            {
                Dictionary<string, List<string[]>> read = new Dictionary<string, List<string[]>>();
                List<string[]> rows = null;
                foreach (string line in File.ReadAllLines(Path.Combine(HttpServer.FindStreamingAssets(), "config")))
                {
                    if (line.StartsWith("### "))
                    {
                        read[line.Substring(4).Trim()] = rows = new List<string[]>();
                    }
                    else if (rows != null && line.Length > 0)
                    {
                        rows.Add(line.Split('\t'));
                    }
                }
                foreach (List<string[]> t in read.Values)
                {
                    if (t.Count > 0)
                    {
                        t.RemoveAt(0);
                    }
                }
                tables = read;
            }
            return tables[table];
        }
    }
}
