using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// Builds the requests to the game server, {"cmd": cmd, "action": action, param: value, ...}
    /// with the user's and game's ids, and sends them through NetCenter. The server answers most
    /// of them with the message named cmd_action (or cmd alone when there is no action).
    /// </summary>
    public class NetSender
    {
        /// <summary>A request being built: its cmd, action and parameters.</summary>
        public class JObjectWrapper
        {
            public JObject jobj = new JObject();

            public JObjectWrapper(string cmd, string action)
            {
                jobj["cmd"] = cmd;
                if (action != null)
                {
                    jobj["action"] = action;
                }
            }

            public void SetParam(string name, object value)
            {
                jobj[name] = value == null ? JValue.CreateNull() : value as JToken ?? JToken.FromObject(value);
            }
        }

        /// <summary>A request carrying the user and game ids.</summary>
        private static JObjectWrapper Wrap(string cmd, string action)
        {
            JObjectWrapper w = new JObjectWrapper(cmd, action);
            w.SetParam("userId", Me.userId);
            w.SetParam("gameId", Global.fishGameId);
            return w;
        }

        /// <summary>A request carrying the ids of the table the player sits at, too.</summary>
        public static JObjectWrapper WrapTableMsg(string cmd, string action)
        {
            JObjectWrapper w = Wrap(cmd, action);
            w.SetParam("clientId", Global.clientId);
            w.SetParam("roomId", Game.roomId);
            w.SetParam("tableId", Game.tableId);
            w.SetParam("seatId", Game.seatId);
            return w;
        }

        /// <summary>Sets the parameters given as name, value, name, value... and sends.</summary>
        private static void Send(JObjectWrapper w, object[] keyValues)
        {
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                w.SetParam((string)keyValues[i], keyValues[i + 1]);
            }
            NetCenter.Send(w.jobj);
        }

        public static void SendFishMsg(string cmd, string action, params object[] keyValues)
        {
            Send(Wrap(cmd, action), keyValues);
        }

        public static void SendHallMsg(string cmd, string action = null, params object[] keyValues)
        {
            Send(Wrap(cmd, action), keyValues);
        }

        public static void SendTableMsg(string cmd, string action, params object[] keyValues)
        {
            Send(WrapTableMsg(cmd, action), keyValues);
        }

        /// <summary>Enters a game in that room; answered by quick_start, then the table's messages.</summary>
        public static void QuickStart(int roomId)
        {
            SendHallMsg("quick_start", null, "roomId", roomId);
        }

        /// <summary>Answered by leave.</summary>
        public static void LeaveGame()
        {
            SendTableMsg("table_call", "leave");
        }

        /// <summary>Plays at that weapon level; answered by gchg.</summary>
        public static void ChangeMultiple(int weaponId)
        {
            SendTableMsg("table_call", "gchg", "gLv", weaponId);
        }

        /// <summary>Unlocks the next weapon level; answered by gup.</summary>
        public static void WeaponUpgrade()
        {
            SendTableMsg("table_call", "gup");
        }

        public static void CatchVerify(int bulletId, int weaponId, int fishId, float x, float y)
        {
            NetCenter.CatchVerify(Me.userId, Game.tableId, Game.seatId, bulletId, weaponId, fishId, x, y);
        }

        /// <summary>
        /// useDiamond is 0 to spend the skill's item, 1 to pay diamonds; answered by the skill's
        /// own message (focus_use, storm_use, laser_use, nbomb_use...).
        /// </summary>
        public static void UseSkill(int skillId, int useDiamond)
        {
            SendTableMsg("table_call", "skill", "subAction", "use", "skillId", skillId, "useDiamond", useDiamond);
        }

        /// <summary>Aims the running lock (or fury) skill at a fish; answered by focus_fish (storm_fish).</summary>
        public static void LockFish(int fishId)
        {
            SendTableMsg("table_call", "skill", "subAction", "fish", "fId", fishId);
        }

        /// <summary>The fishes caught by a dead boss's explosion; answered by fire_phoenix_dead.</summary>
        public static void BossExplode(int fishId, List<int> fishIds, int seatId)
        {
            SendTableMsg("table_call", "bossExplode", "fId", fishId, "fishes", fishIds, "seatId", seatId);
        }

        /// <summary>Answered by table_chat to the table.</summary>
        public static void SendEmoji(string msg)
        {
            SendTableMsg("table", "chat", "msg", msg);
        }

        /// <summary>Claims the room match reward; answered by cmTbMatch_reward.</summary>
        public static void RoomMatchReward()
        {
            SendTableMsg("cmTbMatch", "reward");
        }

        public static void BagInfo()
        {
            SendHallMsg("item", "list");
        }

        /// <summary>Answered by item_fish_buy.</summary>
        public static void BagBuyItem(int count, int itemId)
        {
            SendFishMsg("item_fish", "buy", "itemId", itemId, "count", count);
        }

        /// <summary>Opens a laser box (box is its kind); answered by game_user_laser_box.</summary>
        public static void BagUseLaserBox(string box, int itemId)
        {
            SendFishMsg("game", "user_laser_box", "box", box, "itemId", itemId);
        }

        /// <summary>Uses an item to raise a rare gun's tier; answered by game_deal_new_battery_level_up.</summary>
        public static void BatteryUpgrade(int itemId, int rareGunId)
        {
            SendFishMsg("game", "deal_new_battery_level_up", "itemId", itemId, "rareGunId", rareGunId);
        }

        /// <summary>Unlocks a gun from a bag item; answered by game_batteryItemUse.</summary>
        public static void WeaponUseFromBag(int itemId)
        {
            SendFishMsg("game", "batteryItemUse", "itemId", itemId);
        }

        public static void SendUseWingBox(int itemId)
        {
            SendFishMsg("game", "use_wing_box", "itemId", itemId);
        }

        /// <summary>Answered by crystalResolve.</summary>
        public static void RequestResolve(int itemId)
        {
            SendFishMsg("item", "crystalResolve", "itemId", itemId);
        }

        /// <summary>Makes a super bomb of ten bombs; answered by user_synthetic_bomb.</summary>
        public static void ComboNbomb()
        {
            SendHallMsg("user", "synthetic_bomb");
        }

        /// <summary>Answered by game_chgGunCrg, and chgGunCrg to the table when seated.</summary>
        public static void ChangeWeapon(int crgId)
        {
            SendFishMsg("game", "chgGunCrg", "crgId", crgId);
        }

        /// <summary>Opens the gun hall; answered by game_activeGunCrg.</summary>
        public static void WeaponUnlockHall()
        {
            SendFishMsg("game", "activeGunCrg");
        }

        public static void SendDressWingMsg(int wingId)
        {
            SendFishMsg("game", "dressWing", "wingId", wingId);
        }

        public static void ChangeHead(string purl)
        {
            SendHallMsg("user", "setPurl", "purl", purl);
        }

        public static void ChangeSex(int sex)
        {
            SendHallMsg("user", "setSex", "sex", sex);
        }

        public static void FreeSetName()
        {
            SendHallMsg("user", "freeSetName");
        }

        public static void GetMenuList()
        {
            SendHallMsg("menu", "list");
        }

        /// <summary>Asks what changed; answered by update_notify.</summary>
        public static void UpdateNotify()
        {
            SendHallMsg("update_notify");
        }

        /// <summary>Marks a module's tip seen; answered by module_tip_report.</summary>
        public static void ReportNotify(string module)
        {
            SendHallMsg("module_tip", "report", "module", module);
        }

        public static void RequestMailInfo()
        {
            SendHallMsg("message", "list", "typeid", 1);
        }

        /// <summary>Answered by match_reward_list.</summary>
        public static void ArenaRewardList()
        {
            SendHallMsg("match", "reward_list");
        }

        /// <summary>Answered by month_checkin_fish_update_new.</summary>
        public static void SignInInfo()
        {
            SendFishMsg("month_checkin_fish", "update_new");
        }

        /// <summary>Answered by month_checkin_fish_checkin_new.</summary>
        public static void Sign()
        {
            SendFishMsg("month_checkin_fish", "checkin_new");
        }

        /// <summary>Answered by game_member_daily_reward.</summary>
        public static void GetMemberReward()
        {
            SendFishMsg("game", "member_daily_reward");
        }

        /// <summary>Answered by game_get_game_config, which names the configType.</summary>
        public static void GetGameConfig(string configType)
        {
            SendFishMsg("game", "get_game_config", "configType", configType);
        }

        public static void SendGetAchievementInfo(int mainId, int subId, int achievementId)
        {
            SendFishMsg("game", "get_achievement_info", "main_id", mainId, "sub_id", subId, "achievement_id", achievementId);
        }

        public static void GrowthGiftGet(int packageId, int levelId)
        {
            SendFishMsg("growth_gift", "get", "packageId", packageId, "levelId", levelId);
        }

        /// <summary>Attacks the shark that many times; answered by game_hitNian.</summary>
        public static void HuntShark(int hitCount)
        {
            SendFishMsg("game", "hitNian", "hitCount", hitCount);
        }

        /// <summary>Answered by game_lucky_strike_draw.</summary>
        public static void LuckyStrikeDraw(int type)
        {
            SendFishMsg("game", "lucky_strike_draw", "type", type);
        }

        public static void FinishPearlTask(string cmd, string action, int taskId)
        {
            SendFishMsg(cmd, action, "task_id", taskId);
        }

        public static void FinishPearlBkrpFreeGift(string cmd, string action, string productId)
        {
            SendFishMsg(cmd, action, "product_id", productId);
        }

        /// <summary>Answered by game_get_pinball_info.</summary>
        public static void SendBallinkoInfo()
        {
            SendFishMsg("game", "get_pinball_info");
        }

        /// <summary>Answered by game_get_magicbox_info.</summary>
        public static void RequestMagicInfo()
        {
            SendFishMsg("game", "get_magicbox_info");
        }

        /// <summary>Answered by game_get_magicbox_rewards.</summary>
        public static void RequestMagicRewardList()
        {
            SendFishMsg("game", "get_magicbox_rewards");
        }

        /// <summary>Answered by game_magicbox_slot.</summary>
        public static void RequestMagicSlotResult()
        {
            SendFishMsg("game", "magicbox_slot");
        }

        /// <summary>Answered by game_update_lottery_types.</summary>
        public static void UpdateLotteryTypes()
        {
            SendFishMsg("game", "update_lottery_types");
        }

        /// <summary>The shop's products; answered by game_prod_list.</summary>
        public static void RequestStoreConfig()
        {
            SendFishMsg("game", "prod_list");
        }

        /// <summary>Opens an order for a product; answered by store_fish_order_transaction.</summary>
        public static void OrderTransaction(string prodId)
        {
            SendFishMsg("store_fish", "order_transaction", "prodId", prodId);
        }

        /// <summary>Buys with an order opened by OrderTransaction; answered by store_fish_buy.</summary>
        public static void StoreFishBuy(string prodId, string orderId)
        {
            SendFishMsg("store_fish", "buy", "prodId", prodId, "orderId", orderId);
        }

        /// <summary>bossId is the boss fish shared, 0 for none; answered by get_share_info_get.</summary>
        public static void SendShareInfo(string shareType, string shareFrom, int bossId = 0)
        {
            SendFishMsg("get_share_info", "get", "shareType", shareType, "shareFrom", shareFrom, "bossId", bossId);
        }

        /// <summary>Answered by get_share_info_share_complete_reward.</summary>
        public static void SendShareReward(string shareType)
        {
            SendFishMsg("get_share_info", "share_complete_reward", "shareType", shareType);
        }
    }
}
