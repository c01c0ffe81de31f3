// Stand-in of the game server's skills at a table: a skill is paid with one of its items, or with
// its item's price in diamonds when the player asks so (fury's diamonds from VIP 3 on); without
// either it is refused. Lock (5101) and fury (5104) then aim the seat's bullets at the fish it
// picks until the skill's time is over; freeze (5102) stops the fish for the skill's time; summon
// (5103) brings a group of big fish at once. A laser (5106-5109, items only) and the nukes (5110
// from VIP 2, 5111 from VIP 5 for diamonds) wait for the player's aim: the laser catches each fish
// its beam crosses, a nuke the fish around the point it lands on, each by the same rule as a shot.
// One not aimed in time ends, and its item comes back.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace FishServer
{
    public static class Skills
    {
        public const int Lock = 5101;
        public const int Freeze = 5102;
        public const int Summon = 5103;
        public const int Fury = 5104;
        public const int Nbomb = 5110;
        public const int SuperNbomb = 5111;

        /// <summary>How long a laser or nuke waits for its aim (a test may shorten it).</summary>
        public static double AimSeconds = 10;

        /// <summary>How long a laser's beam catches after its shot; a nuke's flight.</summary>
        private const int BeamMilliseconds = 2500;
        private const int FlightMilliseconds = 600;

        /// <summary>The group a summon brings.</summary>
        private const string SummonTrack = "big_1";

        /// <summary>Each skill's item.</summary>
        private static readonly Dictionary<int, int> items = new Dictionary<int, int>
        {
            { Lock, 3101 }, { Freeze, 3102 }, { Summon, 3103 }, { Fury, 3104 },
            { 5106, 3106 }, { 5107, 3107 }, { 5108, 3108 }, { 5109, 3109 }, { Nbomb, 3110 }, { SuperNbomb, 3126 },
        };

        /// <summary>The VIP level that buying a skill with diamonds needs.</summary>
        private static readonly Dictionary<int, int> vipForDiamonds = new Dictionary<int, int> { { Fury, 3 }, { Nbomb, 2 }, { SuperNbomb, 5 } };

        /// <summary>A laser or nuke waiting for its aim, or a laser firing: its skill, whether an item paid it, the chips won.</summary>
        private class Aimed
        {
            public int SkillId;
            public bool ByItem;
            public bool Shot;
            public long Win;
        }

        private static readonly Dictionary<Session, Aimed> aimed = new Dictionary<Session, Aimed>();

        /// <summary>The players whose fury runs: the fish they pick is fury's.</summary>
        private static readonly HashSet<Session> furious = new HashSet<Session>();

        public static void Register(GameServer server)
        {
            server.On("table_call_skill", (session, request) =>
            {
                switch ((string)request["subAction"])
                {
                    case "use":
                        Use(session, (int)request["skillId"], (int?)request["useDiamond"] == 1);
                        break;
                    case "fish":
                        bool fury;
                        lock (furious)
                        {
                            fury = furious.Contains(session);
                        }
                        session.Send(fury ? "storm_fish" : "focus_fish", new JsonObject { ["seatId"] = 1, ["fId"] = (int)request["fId"] });
                        break;
                    case "shot":
                        Shot(session, (int)request["skillId"], (double)request["loc"][0], (double)request["loc"][1]);
                        break;
                    case "penetrate":
                        Penetrate(session, (int)request["fId"]);
                        break;
                }
            });
        }

        private static void Use(Session session, int skillId, bool useDiamond)
        {
            UserState user = session.User;
            if (!items.TryGetValue(skillId, out int item) || !Table.Playing(session))
            {
                return;
            }
            int price = int.Parse(Table.Column("ct_item", item.ToString(), 4));
            int reason = 0;
            lock (user)
            {
                if (!useDiamond && user.Items.GetValueOrDefault(item) > 0)
                {
                    user.Items[item]--;
                }
                else if (useDiamond && price > 0 && user.Diamond >= price && user.VipLevel >= vipForDiamonds.GetValueOrDefault(skillId))
                {
                    user.Diamond -= price;
                }
                else
                {
                    reason = 1;
                }
            }
            if (skillId >= 5106)
            {
                UseAimed(session, skillId, useDiamond, reason);
                return;
            }
            if (skillId == Summon)
            {
                session.Send("magicLamp", new JsonObject { ["reason"] = reason, ["seatId"] = 1, ["groupId"] = SummonTrack, ["isUseDiamond"] = useDiamond, ["str"] = "string_skill_unpaid" });
                if (reason == 0)
                {
                    Table.Summon(session, SummonTrack);
                }
                return;
            }
            string reply = skillId == Lock ? "focus_use" : skillId == Fury ? "storm_use" : "skill_freeze";
            string release = skillId == Lock ? "focus_release" : skillId == Fury ? "storm_release" : "freeze_release";
            JsonObject answer = new JsonObject { ["reason"] = reason, ["seatId"] = 1, ["isUseDiamond"] = useDiamond, ["str"] = "string_skill_unpaid" };
            double seconds = double.Parse(Table.Column("ct_skill", skillId.ToString(), 1));
            if (reason == 0 && skillId == Freeze)
            {
                answer["frozenTime"] = Table.Freeze(session, seconds);
            }
            session.Send(reply, answer);
            if (reason == 0)
            {
                if (skillId == Fury)
                {
                    lock (furious)
                    {
                        furious.Add(session);
                    }
                }
                object table = Table.Current(session);
                Task.Delay((int)(seconds * 1000)).ContinueWith(_ =>
                {
                    lock (furious)
                    {
                        furious.Remove(session);
                    }
                    // Only a player still at that table hears the skill end.
                    if (Table.Current(session) == table)
                    {
                        session.Send(release, skillId == Freeze ? new JsonObject { ["releaseTime"] = Table.Now() } : new JsonObject { ["seatId"] = 1 });
                    }
                });
            }
        }

        private static string Name(int skillId, string step)
        {
            return skillId == Nbomb ? "nbomb_" + step : skillId == SuperNbomb ? "supper_nbomb_" + step : "laser_" + step;
        }

        /// <summary>A laser or nuke paid: it waits for the aim; not aimed within its time, it ends and its item comes back.</summary>
        private static void UseAimed(Session session, int skillId, bool useDiamond, int reason)
        {
            bool laser = skillId < Nbomb;
            session.Send(Name(skillId, "use"), new JsonObject { ["reason"] = reason, ["seatId"] = 1, ["skillId"] = skillId, ["isUseDiamond"] = useDiamond, ["str"] = laser ? "string_meiyoujiguang" + (skillId - 5105) : "string_skill_unpaid" });
            if (reason != 0)
            {
                return;
            }
            Aimed skill = new Aimed { SkillId = skillId, ByItem = !useDiamond };
            lock (aimed)
            {
                aimed[session] = skill;
            }
            Task.Delay((int)(AimSeconds * 1000)).ContinueWith(_ =>
            {
                lock (aimed)
                {
                    if (skill.Shot || !aimed.Remove(session))
                    {
                        return;
                    }
                }
                if (skill.ByItem)
                {
                    session.User.Items[items[skillId]] = session.User.Items.GetValueOrDefault(items[skillId]) + 1;
                    session.Send("skill_return", new JsonObject { ["item"] = new JsonObject { ["itemId"] = items[skillId], ["itemCount"] = 1 } });
                }
                session.Send(Name(skillId, laser ? "release" : "explode"), new JsonObject { ["seatId"] = 1, ["win"] = 0, ["items"] = new JsonObject() });
            });
        }

        /// <summary>The aim: a laser's beam catches for a moment; a nuke flies there and bursts.</summary>
        private static void Shot(Session session, int skillId, double x, double y)
        {
            Aimed skill;
            lock (aimed)
            {
                if (!aimed.TryGetValue(session, out skill) || skill.SkillId != skillId || skill.Shot)
                {
                    return;
                }
                skill.Shot = true;
            }
            session.Send(Name(skillId, "shot"), new JsonObject { ["seatId"] = 1, ["x"] = x, ["y"] = y });
            if (skillId < Nbomb)
            {
                Task.Delay(BeamMilliseconds).ContinueWith(_ =>
                {
                    lock (aimed)
                    {
                        aimed.Remove(session);
                    }
                    session.Send("laser_release", new JsonObject { ["seatId"] = 1, ["win"] = skill.Win });
                });
                return;
            }
            Task.Delay(FlightMilliseconds).ContinueWith(_ =>
            {
                lock (aimed)
                {
                    aimed.Remove(session);
                }
                JsonObject caught = new JsonObject();
                foreach (int fishId in Table.FishNear(session, x, y, skillId == Nbomb ? 2 : 3))
                {
                    long gold = Table.Hit(session, fishId);
                    if (gold > 0)
                    {
                        caught[fishId.ToString()] = gold;
                        skill.Win += gold;
                    }
                }
                session.Send(Name(skillId, "explode"), new JsonObject { ["seatId"] = 1, ["x"] = x, ["y"] = y, ["win"] = skill.Win, ["items"] = caught });
            });
        }

        /// <summary>A fish the laser's beam crosses while it fires.</summary>
        private static void Penetrate(Session session, int fishId)
        {
            Aimed skill;
            lock (aimed)
            {
                if (!aimed.TryGetValue(session, out skill) || !skill.Shot || skill.SkillId >= Nbomb)
                {
                    return;
                }
            }
            long gold = Table.Hit(session, fishId);
            skill.Win += gold;
            session.Send("laser_penetrate", new JsonObject
            {
                ["seatId"] = 1,
                ["fId"] = fishId,
                ["isCatched"] = gold > 0,
                ["items"] = new JsonArray(new JsonObject { ["itemId"] = 1, ["itemCount"] = gold }),
            });
        }
    }
}
