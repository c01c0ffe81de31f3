// Stand-in of the game server's bankruptcy relief: a player bankrupt at a table (or declared so
// by a pushed bkrpt) is told the grants left today and the seconds to the next one (or that
// today's are used up), as a pushed countdown tells them too; a claim once those seconds are over pays the grant's gold (and the balance) and tells
// it with the grants left, an early one gets the seconds left again.
using System;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Benefit
    {
        /// <summary>The grants a day and the gold of one.</summary>
        public const int TimesADay = 3;
        public const int Chip = 2000;

        /// <summary>Seconds from bankruptcy to the grant (a test may set it).</summary>
        public static int Wait = 30;

        /// <summary>A connection's grants taken on its day, and when the pending one is due (0: none).</summary>
        private class State
        {
            public DateTime Day;
            public int Taken;
            public double Due;
        }


        public static void Register(GameServer server)
        {
            server.On("fish_benefits_get", Get);
            server.Pushed += (session, msg) =>
            {
                if ((string)msg["cmd"] == "bkrpt" && (int?)msg["seatId"] == 1)
                {
                    // The player (seat 1 of a table of its own) was declared bankrupt.
                    Bankrupt(session);
                }
                else if ((string)msg["cmd"] == "fish_benefits_countdown")
                {
                    State state = StateOf(session);
                    lock (state)
                    {
                        state.Due = Table.Now() + ((int?)msg["seconds"] ?? 0);
                    }
                }
            };
        }

        private static State StateOf(Session session)
        {
            State state = session.Kept<State>();
            lock (state)
            {
                if (state.Day != DateTime.Today)
                {
                    state.Day = DateTime.Today;
                    state.Taken = 0;
                }
                return state;
            }
        }

        public static void Bankrupt(Session session)
        {
            State state = StateOf(session);
            lock (state)
            {
                if (state.Taken >= TimesADay)
                {
                    session.Send("fish_benefits_useup", new JsonObject());
                    return;
                }
                state.Due = Table.Now() + Wait;
                session.Send("fish_benefits_timesLeft", new JsonObject { ["timesLeft"] = TimesADay - state.Taken });
                session.Send("fish_benefits_countdown", new JsonObject { ["seconds"] = Wait });
            }
        }

        private static void Get(Session session, JsonObject request)
        {
            UserState user = session.User;
            State state = StateOf(session);
            lock (state)
            {
                if (state.Due > 0 && state.Due > Table.Now())
                {
                    session.Send("fish_benefits_countdown", new JsonObject { ["seconds"] = (int)Math.Ceiling(state.Due - Table.Now()) });
                    return;
                }
                if (state.Due > 0)
                {
                    state.Due = 0;
                    state.Taken++;
                    user.Gold += Chip;
                    session.Send("fish_benefits_get", new JsonObject { ["chip"] = Chip });
                    session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = new JsonObject { ["chip"] = user.Gold } });
                }
                session.Send("fish_benefits_timesLeft", new JsonObject { ["timesLeft"] = TimesADay - state.Taken });
            }
        }
    }
}
