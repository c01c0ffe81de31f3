// Stand-in of the game server's login part: the client's login message (bind_user) is answered
// with the user's data, the game data, the rooms, the module tips, the day's flap-face notice and
// the gift store's shelves; heart_beat with heart_beat. An identity the real-name service accepts is
// told to the player's client, with its reward the first time, as is a phone bound to the account.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Login
    {
        public const int FishGameId = 28;
        /// <summary>The hall's own game data: the first charge, the real-name state and the day signed.</summary>
        public const int HallGameId = 9999;
        /// <summary>The diamonds an account's first accepted identity gives.</summary>
        private const int CertificationDiamonds = 20;
        /// <summary>The gold an account's first phone binding gives.</summary>
        private const int BindPhoneGold = 10000;

        public static void Register(GameServer server)
        {
            server.On("bind_user", BindUser);
            server.On("game_data", (session, request) => SendGameData(session));
            server.On("heart_beat", (session, request) => session.Send("heart_beat", new JsonObject()));
        }

        private static void BindUser(Session session, JsonObject request)
        {
            UserState user = UserState.Get((int)request["userId"]);
            session.User = user;
            user.Session = session;
            user.FirstLoginOfDay = user.LastLogin.Date != DateTime.Today;
            user.LastLogin = DateTime.Now;
            Console.WriteLine("game: user {0} logged in", user.UserId);
            session.Send("user_info", new JsonObject { ["udata"] = UserData(user) });
            SendGameData(session);
            session.Send("room_list", new JsonObject { ["rooms"] = Rooms() });
            session.Send("module_tip_update", new JsonObject { ["modules"] = new JsonObject { ["checkin"] = SignedToday(user) ? 0 : 1, ["message"] = Mail.Pending(user) } });
            session.Send("game_flap_your_face", Lobby.FlapFace(true));
            // The gift store's shelves, which the shop's gift tab waits for.
            session.Send("game_get_gift_store", Store.Shelves(user));
        }

        /// <summary>The hall's game data, then the fish game's.</summary>
        private static void SendGameData(Session session)
        {
            session.Send("game_data", HallGameData(session.User));
            session.Send("game_data", new JsonObject { ["gameId"] = FishGameId, ["gdata"] = GameData(session.User) });
        }

        public static bool SignedToday(UserState user)
        {
            return user.LastSigned.Date == DateTime.Today;
        }

        public static JsonObject UserData(UserState user)
        {
            return new JsonObject
            {
                ["name"] = user.Name,
                ["sex"] = user.Sex,
                ["level"] = user.Level,
                ["exp"] = user.Exp,
                ["vipLevel"] = user.VipLevel,
                ["vipExp"] = user.VipExp,
                ["vipExpNext"] = Lobby.VipExpNext(user),
                ["purl"] = user.Purl,
                ["chip"] = user.Gold,
                ["diamond"] = user.Diamond,
                ["conch"] = user.Conch,
                ["wingsInfo"] = Wings.Owned(user),
                ["items"] = user.ItemsJson(),
            };
        }

        public static JsonObject GameData(UserState user)
        {
            return new JsonObject
            {
                ["gLv"] = user.Weapon,
                ["gunCrgId"] = user.Cannon,
                ["lotteryFishNum"] = user.LotteryFish,
                ["lotteryPool"] = user.LotteryPool,
                ["isMonthMember"] = user.MonthMember,
                ["monthMemRemainDays"] = Math.Max(0, (user.MemberUntil - DateTime.Today).Days),
                ["monthMemCanCheckin"] = user.MonthMember && user.MemberClaimed.Date != DateTime.Today,
                ["checkIn"] = SignedToday(user) ? 1 : 0,
                ["achievement_open"] = user.AchievementOpen,
                ["dressWing"] = Wings.Worn(user),
                ["rareGunLists"] = new JsonArray(user.RareGuns.Keys.Select(gun => (JsonNode)gun).ToArray()),
                ["rareGunDict"] = new JsonObject(user.RareGuns.Select(gun => KeyValuePair.Create(gun.Key.ToString(), (JsonNode)gun.Value))),
                ["items"] = user.ItemsJson(),
            };
        }

        /// <summary>The hall's game data message.</summary>
        public static JsonObject HallGameData(UserState user)
        {
            return new JsonObject { ["gameId"] = HallGameId, ["gdata"] = HallData(user) };
        }

        private static JsonObject HallData(UserState user)
        {
            // Each account is asked to bind a number (the client knows the phone it signed in with); the
            // day's first login pops the lobby's own notices, and a notice is served each day.
            return new JsonObject
            {
                ["penny"] = user.Penny ? 1 : 0,
                ["isCertification"] = user.Age > 0,
                ["isNeedBindNumber"] = true,
                ["checkIn"] = SignedToday(user) ? 1 : 0,
                ["fishFirst"] = user.FirstLoginOfDay ? 1 : 0,
                ["autoHallNotice"] = 1,
            };
        }

        /// <summary>
        /// An identity the real-name service accepted: its age is kept, and the player's client is
        /// told the hall data that holds the real-name state (not all its data: the reward window
        /// adds the reward); the first one gives the real-name reward.
        /// </summary>
        public static void Certified(UserState user, int age)
        {
            bool first;
            lock (user)
            {
                first = user.Age == 0;
                user.Age = age;
                user.Diamond += first ? CertificationDiamonds : 0;
            }
            if (first)
            {
                JsonArray gifts = new JsonArray(new JsonObject { ["id"] = 102, ["count"] = CertificationDiamonds });
                user.Session?.Send("game_certificationReward", new JsonObject { ["action"] = "certificationReward", ["code"] = 0, ["giftItems"] = gifts });
            }
            user.Session?.Send("game_data", HallGameData(user));
        }

        /// <summary>A phone the account backend bound to the account: the first binding gives its reward.</summary>
        public static void PhoneBound(UserState user, string mobile)
        {
            bool first;
            lock (user)
            {
                first = user.Mobile == null;
                user.Mobile = mobile;
                user.Gold += first ? BindPhoneGold : 0;
            }
            if (first)
            {
                JsonArray gifts = new JsonArray(new JsonObject { ["id"] = 101, ["count"] = BindPhoneGold });
                user.Session?.Send("game_bindPhoneReward", new JsonObject { ["action"] = "bindPhoneReward", ["code"] = 0, ["giftItems"] = gifts });
            }
        }

        /// <summary>The rooms and their entry limits: the lowest weapon and the gold needed.</summary>
        public static JsonArray Rooms()
        {
            return new JsonArray
            {
                new JsonObject { ["roomId"] = 28001, ["minWeapon"] = 2101, ["minGold"] = 0 },
                new JsonObject { ["roomId"] = 28002, ["minWeapon"] = 2110, ["minGold"] = 10000 },
                new JsonObject { ["roomId"] = 28003, ["minWeapon"] = 2120, ["minGold"] = 100000 },
                new JsonObject { ["roomId"] = 28004, ["minWeapon"] = 2130, ["minGold"] = 500000 },
                new JsonObject { ["roomId"] = 28005, ["minWeapon"] = 2140, ["minGold"] = 1000000 },
            };
        }
    }
}
