// Stand-in of the game server's newbie red envelope: the server opens it (a pushed
// new_user_envelopes_info) with the chips to fire before each draw. The player's accepted shots
// count those chips down; a draw once they are fired puts ten yuan in the envelope and starts the
// next count, an early one is refused (code 3); an envelope of fifty yuan is exchanged once for
// its reward item, which ends it.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Newbie
    {
        public const int YuanADraw = 10;
        public const int ExchangeYuan = 50;
        public const int RewardItem = 3208;

        /// <summary>An open envelope: the chips a draw needs, those still to fire, and its yuan.</summary>
        private class Envelope
        {
            public long PerDraw;
            public long Left;
            public int Yuan;
        }

        private static readonly Dictionary<Session, Envelope> envelopes = new Dictionary<Session, Envelope>();

        public static void Register(GameServer server)
        {
            server.On("game_new_user_fowfmpqft_lottery", Draw);
            server.On("game_new_user_fowfmpqft_huanqu", Exchange);
            server.Disconnected += session =>
            {
                lock (envelopes)
                {
                    envelopes.Remove(session);
                }
            };
            server.Pushed += (session, msg) =>
            {
                if ((string)msg["cmd"] != "new_user_envelopes_info")
                {
                    return;
                }
                lock (envelopes)
                {
                    long chips = (long?)msg["needCostChip"] ?? 0;
                    envelopes.Remove(session);
                    if ((int?)msg["isOpen"] == 1)
                    {
                        envelopes[session] = new Envelope { PerDraw = chips, Left = chips };
                    }
                }
            };
        }

        /// <summary>A shot of that many chips was accepted.</summary>
        public static void Fired(Session session, long chips)
        {
            lock (envelopes)
            {
                if (envelopes.TryGetValue(session, out Envelope envelope))
                {
                    envelope.Left = Math.Max(0, envelope.Left - chips);
                }
            }
        }

        private static void Draw(Session session, JsonObject request)
        {
            JsonObject answer = new JsonObject { ["userId"] = session.User.UserId };
            lock (envelopes)
            {
                if (!envelopes.TryGetValue(session, out Envelope envelope))
                {
                    answer["code"] = 1;
                }
                else if (envelope.Left > 0)
                {
                    answer["code"] = 3;
                }
                else
                {
                    envelope.Yuan += YuanADraw;
                    envelope.Left = envelope.PerDraw;
                    answer["code"] = 0;
                    answer["needCostChip"] = envelope.Left;
                }
            }
            session.Send("game_new_user_fowfmpqft_lottery", answer);
        }

        private static void Exchange(Session session, JsonObject request)
        {
            UserState user = session.User;
            bool done;
            lock (envelopes)
            {
                done = envelopes.TryGetValue(session, out Envelope envelope) && envelope.Yuan >= ExchangeYuan;
                if (done)
                {
                    envelopes.Remove(session);
                    user.Items[RewardItem] = user.Items.GetValueOrDefault(RewardItem) + 1;
                }
            }
            session.Send("game_new_user_fowfmpqft_huanqu", new JsonObject { ["userId"] = user.UserId, ["code"] = done ? 0 : 1 });
        }
    }
}
