// Stand-in of the game server's lobby part: what the lobby asks for as it opens (the menu, the
// bag, the lottery types (the jackpot's grades that its bosses and pool reach), the user's data
// (after the hall's game data), the hall notice (the address of the day's notice page), the game
// configs (the cannons shown are the cannon table's), the flap-face notice once shown), answered from
// the user's state.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Lobby
    {
        /// <summary>The VIP tiers' texts (game config vip_desc).</summary>
        private static readonly string[] VipTexts =
        {
            "每日赠送金币补足",
            "每日赠送金币补足，解锁锁定技能",
            "每日赠送金币补足，解锁锁定技能，商城购买加赠5%",
            "每日赠送金币补足|解锁狂暴技能|商城购买加赠5%",
            "每日赠送金币补足|可购买公会号角|商城购买加赠8%",
            "每日赠送金币补足|解锁超级核弹技能|商城购买加赠10%",
            "每日赠送金币补足|专属炮台幽冥火种|商城购买加赠12%",
            "每日赠送金币补足|专属炮台末日回响|商城购买加赠15%|专属客服",
            "每日赠送金币补足|专属炮台炽天使|商城购买加赠20%|专属客服|尊贵标识",
        };

        /// <summary>The VIP experience (yuan paid times ten) each tier starts at, VIP0 to VIP9.</summary>
        public static readonly int[] VipExp = { 0, 60, 300, 1000, 3000, 6000, 10000, 30000, 60000, 100000 };

        /// <summary>The VIP experience the player's next tier starts at (the last tier's at the top).</summary>
        public static int VipExpNext(UserState user)
        {
            return VipExp[Math.Min(user.VipLevel + 1, VipExp.Length - 1)];
        }

        public static void Register(GameServer server)
        {
            server.On("menu_list", (session, request) => session.Send("menu_list", new JsonObject
            {
                ["menus"] = new JsonArray("btn_checkin", "btn_mail", "btn_notice", "btn_music", "btn_code", "btn_help", "btn_huanqu"),
            }));
            server.On("item_list", (session, request) => session.Send("item_list", new JsonObject { ["items"] = Items(session.User) }));
            server.On("user_info", (session, request) =>
            {
                // The hall's data comes first: the lobby's pop-ups, which start with the player's
                // data, read its first-login flags (those of the login are dropped with its scene),
                // the day's first only on the day's first lobby entry.
                session.Send("game_data", Login.HallGameData(session.User));
                session.User.FirstLoginOfDay = false;
                session.Send("user_info", new JsonObject { ["udata"] = Login.UserData(session.User) });
            });
            server.On("user_hallNotice", (session, request) => session.Send("user_hallNotice", new JsonObject { ["notice"] = HttpServer.Address + NoticePage }));
            server.On("game_update_lottery_types", (session, request) => session.Send("game_update_lottery_types", new JsonObject { ["lotteryType"] = Table.LotteryGrades(session.User) }));
            server.On("game_get_game_config", GameConfig);
            server.On("game_flap_your_face", (session, request) => session.Send("game_flap_your_face", FlapFace(false)));
        }

        /// <summary>Where the web API serves the day's notice.</summary>
        public const string NoticePage = "fish3d/hall/notice";

        /// <summary>The day's notices: a title and a text each.</summary>
        public static readonly (string Title, string Content)[] Notices = { ("每日公告", "欢迎来到捕鱼大厅") };

        /// <summary>The notice page: each notice's title and text.</summary>
        public static string NoticeHtml()
        {
            string html = "<html><body>";
            foreach (var notice in Notices)
            {
                html += "<h3>" + notice.Title + "</h3><p>" + notice.Content + "</p>";
            }
            return html + "</body></html>";
        }

        /// <summary>The day's notice that the lobby flaps in the player's face until it was shown.</summary>
        public static JsonObject FlapFace(bool state)
        {
            return new JsonObject
            {
                ["result"] = new JsonObject
                {
                    ["state"] = state,
                    ["notice_list"] = new JsonArray(Array.ConvertAll(Notices, notice => (JsonNode)new JsonObject { ["title"] = notice.Title, ["content"] = notice.Content })),
                },
            };
        }

        public static JsonArray Items(UserState user)
        {
            JsonArray items = new JsonArray();
            foreach (KeyValuePair<int, int> item in user.Items)
            {
                items.Add(Bag.Entry(user, item.Key, item.Value));
            }
            return items;
        }

        private static void GameConfig(Session session, JsonObject request)
        {
            string type = (string)request["configType"];
            JsonObject answer = new JsonObject { ["configType"] = type };
            switch (type)
            {
                case "vip_desc":
                    JsonObject configs = new JsonObject();
                    for (int i = 0; i < VipTexts.Length; i++)
                    {
                        configs[(i + 1).ToString()] = VipTexts[i];
                    }
                    answer["configs"] = configs;
                    break;
                case "display_gun_crg":
                    answer["guns"] = new JsonArray(Table.Ids("ct_paotai").ConvertAll(id => (JsonNode)int.Parse(id)).ToArray());
                    break;
                case "display_wing":
                    answer["wings"] = Wings.Shown();
                    break;
                case "big_nian":
                    answer["nianRewards"] = new JsonArray();
                    break;
            }
            session.Send("game_get_game_config", answer);
        }
    }
}
