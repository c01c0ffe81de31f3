// Stand-in of the game server's lobby part: what the lobby asks for as it opens (the menu, the
// bag, the lottery types, the user's data, the hall notice, the game
// configs, the pinball heat, the flap-face notice once shown), answered from the user's state.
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
        };

        public static void Register(GameServer server)
        {
            server.On("menu_list", (session, request) => session.Send("menu_list", new JsonObject
            {
                ["menus"] = new JsonArray("btn_checkin", "btn_mail", "btn_notice", "btn_music", "btn_code", "btn_help"),
            }));
            server.On("item_list", (session, request) => session.Send("item_list", new JsonObject { ["items"] = Items(session.User) }));
            server.On("user_info", (session, request) => session.Send("user_info", new JsonObject { ["udata"] = Login.UserData(session.User) }));
            server.On("user_hallNotice", (session, request) => session.Send("user_hallNotice", new JsonObject { ["notice"] = "" }));
            server.On("game_update_lottery_types", (session, request) => session.Send("game_update_lottery_types", new JsonObject { ["lotteryType"] = "" }));
            server.On("game_get_game_config", GameConfig);
            server.On("game_flap_your_face", (session, request) => session.Send("game_flap_your_face", FlapFace(false)));
            server.On("game_get_pinball_info", (session, request) => session.Send("game_get_pinball_info", new JsonObject
            {
                ["ballNum"] = 0,
                ["chipNum"] = 0,
                ["bucketPool"] = new JsonArray(),
            }));
        }

        /// <summary>The day's notice that the lobby flaps in the player's face until it was shown.</summary>
        public static JsonObject FlapFace(bool state)
        {
            return new JsonObject
            {
                ["result"] = new JsonObject
                {
                    ["state"] = state,
                    ["notice_list"] = new JsonArray(new JsonObject { ["title"] = "每日公告", ["content"] = "欢迎来到捕鱼大厅" }),
                },
            };
        }

        public static JsonArray Items(UserState user)
        {
            JsonArray items = new JsonArray();
            foreach (KeyValuePair<int, int> item in user.Items)
            {
                items.Add(new JsonObject { ["itemId"] = item.Key, ["count"] = item.Value });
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
                    answer["guns"] = new JsonArray();
                    break;
                case "display_wing":
                    answer["wings"] = new JsonArray();
                    break;
                case "big_nian":
                    answer["nianRewards"] = new JsonArray();
                    break;
            }
            session.Send("game_get_game_config", answer);
        }
    }
}
