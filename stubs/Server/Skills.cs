// Stand-in of the game server's skills at a table: a skill is paid with one of its items, or with
// its item's price in diamonds when the player asks so (fury's diamonds from VIP 3 on); without
// either it is refused. Lock (5101) and fury (5104) then aim the seat's bullets at the fish it
// picks until the skill's time is over; freeze (5102) stops the fish for the skill's time; summon
// (5103) brings a group of big fish at once.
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

        /// <summary>The group a summon brings.</summary>
        private const string SummonTrack = "big_1";

        /// <summary>Each skill's item.</summary>
        private static readonly Dictionary<int, int> items = new Dictionary<int, int> { { Lock, 3101 }, { Freeze, 3102 }, { Summon, 3103 }, { Fury, 3104 } };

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
                else if (useDiamond && user.Diamond >= price && (skillId != Fury || user.VipLevel >= 3))
                {
                    user.Diamond -= price;
                }
                else
                {
                    reason = 1;
                }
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
                Task.Delay((int)(seconds * 1000)).ContinueWith(_ =>
                {
                    lock (furious)
                    {
                        furious.Remove(session);
                    }
                    session.Send(release, skillId == Freeze ? new JsonObject { ["releaseTime"] = Table.Now() } : new JsonObject { ["seatId"] = 1 });
                });
            }
        }
    }
}
