/*
 * Runs the game-server link on two threads that meet at one queue. A background thread started by
 * each Connect opens the socket, logs in and parses every received line into a JObject. Update, on
 * the main thread, drains the queue each frame, raising events or converting and delivering
 * messages. A generation counter, raised by Close and therefore by every Connect, tags each
 * thread, so a thread from an older connection can neither queue items nor install its writer. The
 * inbox queue doubles as the lock that guards the counter, the writer and each check-then-enqueue
 * step.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The game-server connection: TCP, one JSON object per line each way. A background thread
    /// reads; each frame the messages read are delivered on the main thread to the listeners of
    /// their name ("cmd"), as the message class the listeners cast to. Connection changes are
    /// raised as EventCenter events (socket_connect_success/_failed/_finish/_error,
    /// socket_recv_heartbeat on heart_beat); a drop is delivered to the listeners of
    /// "socket_closed".
    /// </summary>
    public class NetCenter : MonoBehaviour
    {
        /// <summary>Each message name the client listens for and the class its listeners read.</summary>
        private static readonly Dictionary<string, Type> messageTypes = new Dictionary<string, Type>
        {
            { "activity_fish_reward", typeof(MsgActivityReward) },
            { "activity_fish_update", typeof(MsgActivityUpdate) },
            { "add_group", typeof(MsgAddGroup) },
            { "bigNianInfo", typeof(MsgBigMonsterTableInfo) },
            { "bkrpt", typeof(MsgBankRupt) },
            { "boss_clear", typeof(MsgBossClear) },
            { "boss_start", typeof(MsgBossStart) },
            { "boss_warning", typeof(MsgBossWarning) },
            { "catch_boss", typeof(MsgCatchBoss) },
            { "catch_failed", typeof(MsgCatchFailed) },
            { "catch_success", typeof(MsgCatchSuccess) },
            { "chg", typeof(MsgChg) },
            { "chgGunCrg", typeof(MsgChangeGun) },
            { "cmTbMatch_countDownEnd", typeof(MsgRoomTournamentCountDownEnd) },
            { "cmTbMatch_countDownStart", typeof(MsgRoomTournamentCountDownStart) },
            { "cmTbMatch_end", typeof(MsgRoomTournamentEnd) },
            { "cmTbMatch_rank", typeof(MsgRoomTournamentRank) },
            { "cmTbMatch_reward", typeof(MsgRoomTournamentReward) },
            { "cmTbMatch_score", typeof(MsgRoomTournamentScore) },
            { "cmTbMatch_start", typeof(MsgRoomTournamentStart) },
            { "cmptt_task_finish", typeof(MsgTreasureTask) },
            { "cmptt_task_rank", typeof(MsgTreasureTask) },
            { "cmptt_task_ready", typeof(MsgTreasureTask) },
            { "cmptt_task_start", typeof(MsgTreasureTask) },
            { "cmtbMatch_info", typeof(MsgRoomMatchInfo) },
            { "cmtb_match_info", typeof(MsgLobbyMatchInfo) },
            { "crystalResolve", typeof(MsgCrystalResolve) },
            { "daily_quest_reward", typeof(MsgDailyTaskReward) },
            { "daily_quest_update", typeof(MsgDailyTaskUpdate) },
            { "dragonKing_ballSkillEffect", typeof(MsgDragonKingBall) },
            { "dragonKing_bossEnd", typeof(MsgDragonKingEnd) },
            { "dragonKing_bossStart", typeof(MsgDragonKingBall) },
            { "dragonKing_dizzy", typeof(MsgDragonKingEnd) },
            { "dragonKing_dizzyRecover", typeof(MsgDragonKingEnd) },
            { "dragonplate_get", typeof(MsgDragonPlate) },
            { "drammer_fire", typeof(MsgHammerFire) },
            { "drammer_get", typeof(MsgHammerGet) },
            { "drill_explode", typeof(MsgDrillExplode) },
            { "drill_fire", typeof(MsgDrillFire) },
            { "drill_get", typeof(MsgDrillGet) },
            { "drill_hit", typeof(MsgDrillHit) },
            { "drill_over", typeof(MsgDrillOver) },
            { "fire_broadcast", typeof(MsgFireBroadcast) },
            { "fire_phoenix_dead", typeof(MsgPhoenixExplode) },
            { "fire_response", typeof(MsgFireResponse) },
            { "fish_benefits_countdown", typeof(MsgBenefitsCountDown) },
            { "fish_benefits_get", typeof(MsgBenefitsGet) },
            { "fish_benefits_timesLeft", typeof(MsgBenefitsLeftTime) },
            { "fish_benefits_useup", typeof(MsgBenefitsUseUp) },
            { "fish_benefits_yesterday_send", typeof(MsgBenefitsYesterday) },
            { "focus_fish", typeof(MsgLockFish) },
            { "focus_release", typeof(MsgLockRelease) },
            { "focus_use", typeof(MsgLockUse) },
            { "fortune_boss_update", typeof(MsgFortuneBoss) },
            { "freeze_release", typeof(MsgFreezeRelease) },
            { "game_achievement_open", typeof(MsgAchievementOpen) },
            { "game_activeGunCrg", typeof(MsgActiveGun) },
            { "game_attack_pirate", typeof(MsgCorsairHuntingAttack) },
            { "game_batteryItemUse", typeof(MsgBatteryItemUse) },
            { "game_big_nian_co_hp", typeof(MsgBigMonsterCoHp) },
            { "game_big_nian_dead", typeof(MsgBigMonsterEnd) },
            { "game_big_nian_end", typeof(MsgBigMonsterEnd) },
            { "game_big_nian_lose_hp", typeof(MsgBigMonsterLoseHp) },
            { "game_big_nian_near_end", typeof(MsgBigMonsterNearEnd) },
            { "game_big_nian_rank_info", typeof(MsgBigMonsterRankInfo) },
            { "game_big_nian_ready", typeof(MsgBigMonsterReady) },
            { "game_big_nian_start", typeof(MsgBigMonsterStart) },
            { "game_bindPhoneReward", typeof(MsgCertificationReward) },
            { "game_buyFirecrackerByConch", typeof(JObject) },
            { "game_certificationReward", typeof(MsgCertificationReward) },
            { "game_chgGunCrg", typeof(MsgChangeGun) },
            { "game_co_lottery_pool", typeof(MsgGameCoLotteryPool) },
            { "game_data", typeof(MsgGameData) },
            { "game_deal_new_battery_level_up", typeof(MsgNewBattreryLevelUp) },
            { "game_discount_gift_bkrpt", typeof(MsgDoleUpdate) },
            { "game_discount_gift_lottery", typeof(MsgDoleLottery) },
            { "game_dressWing", typeof(MsgWingDress) },
            { "game_enterCNYDefend", typeof(MsgNewYearBattle) },
            { "game_fish_sync", typeof(MsgFishSync) },
            { "game_flap_your_face", typeof(JObject) },
            { "game_getCNYRank", typeof(MsgSeckillingRank) },
            { "game_getCNYSingleDamageRank", typeof(MsgHeroRankData) },
            { "game_getFirecracker", typeof(MsgGetFireCracker) },
            { "game_get_achievement_detail", typeof(MsgAchievementUnlock) },
            { "game_get_achievement_info", typeof(MsgAchievementInfo) },
            { "game_get_achievement_reward", typeof(MsgAchievementReward) },
            { "game_get_artifact_info", typeof(MsgGetArtifactInfo) },
            { "game_get_artifact_upgrade_conf", typeof(MsgArtifactConfig) },
            { "game_get_bigNianInfo", typeof(MsgBigMonsterInfo) },
            { "game_get_free_coin_info", typeof(MsgFreeCoinGetInfo) },
            { "game_get_free_coin_rewards", typeof(MsgFreeCoinReward) },
            { "game_get_game_config", typeof(MsgGameConfig) },
            { "game_get_gift_store", typeof(MsgGiftStore) },
            { "game_get_golden_pig_lottery_record", typeof(MsgAuPigBossUpdate) },
            { "game_get_magicbox_info", typeof(MsgMagicBoxInfo) },
            { "game_get_magicbox_rewards", typeof(MsgMagicRewardList) },
            { "game_get_new_user_3day_gift_info", typeof(JObject) },
            { "game_get_new_user_3day_gift_leds", typeof(JObject) },
            { "game_get_new_user_3day_gift_reward", typeof(JObject) },
            { "game_get_pinball_info", typeof(MsgBallinkoInfo) },
            { "game_get_pinball_path", typeof(MsgBallinkoReward) },
            { "game_get_pirate_daily_reward", typeof(MsgCorsairGetDailyReward) },
            { "game_get_pirate_mission", typeof(MsgCorsairMap) },
            { "game_get_privilege_add_ratio_info", typeof(JObject) },
            { "game_gift_store_free_get", typeof(MsgGiftStoreReward) },
            { "game_gold_pig_end", typeof(MsgGameCoLotteryPool) },
            { "game_gold_pig_start", typeof(MsgPigBossStart) },
            { "game_golden_pig_kill_reward", typeof(MsgPigBossKillReward) },
            { "game_grow_up_fund_get_reward", typeof(MsgGrowUpReward) },
            { "game_grow_up_fund_list", typeof(MsgGrowUpUpdate) },
            { "game_hitNian", typeof(MsgNewYearHitNian) },
            { "game_lucky_strike_draw", typeof(MsgSecondAnniversaryLotteryReward) },
            { "game_magicbox_slot", typeof(MsgMagicSlotResult) },
            { "game_member_daily_reward", typeof(MsgMonthMemReward) },
            { "game_monopoly_map", typeof(MsgMonopolyMap) },
            { "game_monopoly_move", typeof(MsgMonopolyMove) },
            { "game_monopoly_task_get", typeof(MsgMonopolyGetDailyReward) },
            { "game_monopoly_task_notify", typeof(MsgMonopolyNotifyDailyReward) },
            { "game_new_user_fowfmpqft_huanqu", typeof(MsgNewBieRewardHuanqu) },
            { "game_new_user_fowfmpqft_lottery", typeof(MsgNewBieRewardLottery) },
            { "game_notify_monopoly_info", typeof(MsgMonopolyInfo) },
            { "game_notify_peal_task_info", typeof(MsgPearlGiftTaskInfo) },
            { "game_notify_pirate_daily_reward", typeof(MsgCorsairNotifyDailyReward) },
            { "game_notify_pirate_info", typeof(MsgCorsairNotifyItem) },
            { "game_peal_present_discount_gift_info", typeof(MsgPearlBankruptGift) },
            { "game_peal_present_free_discount_rewards", typeof(MsgPearlBankruptFreeGift) },
            { "game_peal_present_notice", typeof(JObject) },
            { "game_peal_present_open_check", typeof(MsgPearlGameShowDock) },
            { "game_peal_present_res_info", typeof(JObject) },
            { "game_peal_present_reward", typeof(MsgPearlPresentReward) },
            { "game_pirate_move", typeof(MsgCorsairMove) },
            { "game_pop_tu_cao", typeof(MsgRatingPopup) },
            { "game_present", typeof(JObject) },
            { "game_prod_list", typeof(MsgStoreConfigFishUpdate) },
            { "game_second_anniversary_buy_egg", typeof(MsgSecondAnniversaryLotteryBuyEgg) },
            { "game_second_anniversary_lottery_lock_box_reward", typeof(MsgSecondAnniversaryLotteryReward) },
            { "game_server_big_nian_get_reward", typeof(MsgBigMonsterGetReward) },
            { "game_tu_cao", typeof(MsgRatingResult) },
            { "game_update_lottery_types", typeof(MsgLotteryTypes) },
            { "game_update_wing_info", typeof(MsgUserWingInfo) },
            { "game_use_artifact", typeof(MsgArtifactUse) },
            { "game_use_wing_box", typeof(JObject) },
            { "game_user_laser_box", typeof(MsgUserLaserBox) },
            { "game_verifyUserId", typeof(JObject) },
            { "game_weapon_privilege", typeof(MsgWeaponPrivilege) },
            { "gchg", typeof(MsgGchg) },
            { "get_share_info_get", typeof(MsgGetShareInfo) },
            { "get_share_info_share_complete_reward", typeof(MsgGetShareReward) },
            { "goldenPigInfo", typeof(MsgPigBossInfo) },
            { "growth_gift_buy", typeof(MsgGrowthGiftInfoBuy) },
            { "growth_gift_get", typeof(MsgGrowthGiftInfoGet) },
            { "growth_gift_info", typeof(MsgGrowthGiftInfo) },
            { "gup", typeof(MsgWeaponUpgrade) },
            { "item_fish_buy", typeof(MsgBagItemBuy) },
            { "item_fish_exchange", typeof(MsgBagCardUse) },
            { "item_fish_recycle", typeof(JObject) },
            { "item_list", typeof(MsgItemList) },
            { "killedFishes", typeof(MsgKilledFishes) },
            { "laser_penetrate", typeof(MsgLaserHit) },
            { "laser_release", typeof(MsgLaserEnd) },
            { "laser_shot", typeof(MsgLaserShot) },
            { "laser_use", typeof(MsgLaserUse) },
            { "leave", typeof(MsgLeave) },
            { "led", typeof(MsgLedData) },
            { "led_chineseNewYear", typeof(MsgLedData) },
            { "led_cmTbMatchAdvNotice", typeof(MsgLedData) },
            { "led_fortune_king_led", typeof(MsgLedData) },
            { "led_grabingEvlp", typeof(MsgLedData) },
            { "led_killPhonefareBoss", typeof(MsgLedData) },
            { "led_killboss", typeof(MsgLedData) },
            { "led_phonefareBossStart", typeof(MsgLedData) },
            { "led_prepareGrabEvlp", typeof(MsgLedData) },
            { "led_severRestart", typeof(MsgLedData) },
            { "led_shuihuReward", typeof(MsgLedData) },
            { "led_smallNianComing", typeof(MsgLedData) },
            { "led_zhounianLed", typeof(MsgLedData) },
            { "logout", typeof(MsgLogout) },
            { "lottery_task", typeof(MsgLotteryTask) },
            { "lvup", typeof(MsgLevelUp) },
            { "magicLamp", typeof(MsgSummon) },
            { "match_end_notify", typeof(JObject) },
            { "match_enter", typeof(JObject) },
            { "match_famous", typeof(MsgArenaFamous) },
            { "match_info", typeof(MsgArenaInfo) },
            { "match_info_ystd", typeof(MsgArenaYstd) },
            { "match_list", typeof(MsgArenaList) },
            { "match_result", typeof(MsgArenaMatchResult) },
            { "match_reward", typeof(MsgArenaReward) },
            { "match_reward_list", typeof(MsgArenaRewardList) },
            { "menu_list", typeof(MsgMenuList) },
            { "message_list", typeof(MsgMail) },
            { "message_read", typeof(MsgMail) },
            { "message_receive", typeof(MsgMailReceive) },
            { "miniGame_draw", typeof(MsgMiniGameDraw) },
            { "miniGame_info", typeof(MsgMiniGameInfo) },
            { "miniGame_spin", typeof(MsgMiniGameSpin) },
            { "mini_game_start", typeof(MsgMiniGameStart) },
            { "module_tip_report", typeof(MsgGameNotifyReport) },
            { "module_tip_update", typeof(MsgGameNotify) },
            { "month_checkin_fish_checkin_new", typeof(MsgSigninCheckin) },
            { "month_checkin_fish_update_new", typeof(MsgSiginUpdate) },
            { "nbomb_explode", typeof(MsgNbombExplode) },
            { "nbomb_shot", typeof(MsgNbombFire) },
            { "nbomb_use", typeof(MsgNbombBegin) },
            { "new_activity_update", typeof(MsgNewActivityUpdate) },
            { "new_user_envelopes_info", typeof(MsgNewBieRewardInfo) },
            { "prod_delivery", typeof(MsgProductDelivery) },
            { "quick_start", typeof(MsgQuickStart) },
            { "room_list", typeof(MsgRoomList) },
            { "round_catch_gain", typeof(MsgRoundCatchGain) },
            { "rulaishenzhang_fire", typeof(MsgRuLaiShenZhangFire) },
            { "rulaishenzhang_get", typeof(MsgRuLaiShenZhangStart) },
            { "sbomb_burst", typeof(MsgSbombBurst) },
            { "sbomb_get", typeof(MsgSbombGet) },
            { "sbomb_locs", typeof(MsgSbombLoc) },
            { "sit", typeof(MsgSit) },
            { "skill_freeze", typeof(MsgFreeze) },
            { "skill_return", typeof(MsgSkillReturn) },
            { "store_fish_buy", typeof(MsgStoreFishBuy) },
            { "store_fish_order_transaction", typeof(MsgStoreFishOrderTransaction) },
            { "storm_fish", typeof(MsgLockFish) },
            { "storm_release", typeof(MsgLockRelease) },
            { "storm_use", typeof(MsgLockUse) },
            { "supper_nbomb_explode", typeof(MsgNbombExplode) },
            { "supper_nbomb_shot", typeof(MsgNbombFire) },
            { "supper_nbomb_use", typeof(MsgNbombBegin) },
            { "table_call2_discount_gift_bkrpt", typeof(MsgDoleUpdate) },
            { "table_call2_discount_gift_lottery", typeof(MsgDoleLottery) },
            { "table_chat", typeof(MsgTableChat) },
            { "table_info", typeof(MsgTableInfo) },
            { "table_smile", typeof(MsgTableSmile) },
            { "tide_clear", typeof(MsgTideClear) },
            { "tide_start", typeof(MsgTideStart) },
            { "tide_warning", typeof(MsgTideWarning) },
            { "tlmt_task_finish", typeof(MsgArenaTlmtTask) },
            { "tlmt_task_ready", typeof(MsgArenaTlmtTask) },
            { "tlmt_task_start", typeof(MsgArenaTlmtTask) },
            { "update_notify", typeof(MsgUpdateNotify) },
            { "user_fishExCode", typeof(MsgCodeGift) },
            { "user_freeSetName", typeof(MsgUserFreeSetName) },
            { "user_hallNotice", typeof(MsgLobbyNotice) },
            { "user_info", typeof(MsgUserInfo) },
            { "user_setName", typeof(MsgUserSetName) },
            { "user_setPurl", typeof(MsgUserSetPurl) },
            { "user_setSex", typeof(MsgUserSex) },
            { "user_synthetic_bomb", typeof(JObject) },
            { "vip_addChipTo", typeof(MsgVipAddChipTo) },
            { "wpForge", typeof(MsgWeaponForge) },
        };

        /// <summary>
        /// Handlers keyed by message name, with case-sensitive lookup, read by Deliver on the main
        /// thread. These dictionaries are not guarded by the inbox lock, so registering belongs on
        /// the main thread too.
        /// </summary>
        private static readonly Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();
        /// <summary>
        /// Like listeners, but each handler also receives the message name, so one handler can
        /// serve several names. Deliver runs these after the plain listeners.
        /// </summary>
        private static readonly Dictionary<string, List<Action<string, object>>> csListeners = new Dictionary<string, List<Action<string, object>>>();
        /// <summary>What the reader thread hands to the main thread: a message, or an event name.</summary>
        private static readonly ConcurrentQueue<object> inbox = new ConcurrentQueue<object>();
        /// <summary>
        /// The object whose Update drains the inbox. It is created on the first Connect and kept
        /// across scene loads, and it is recreated only if it has been destroyed.
        /// </summary>
        private static NetCenter pump;
        /// <summary>
        /// The current connection's socket, kept so that Close can shut it; it is replaced by each
        /// Connect and is null after Close.
        /// </summary>
        private static TcpClient client;
        /// <summary>
        /// Non-null only while the current generation's socket is usable. Run sets it after a
        /// generation check, and Close, Drop and a failed Send null it, all under the inbox lock.
        /// Send uses it as its connected test, so a non-null writer always belongs to the current
        /// connection.
        /// </summary>
        private static StreamWriter writer;
        /// <summary>Raised by Connect and Close, so a closed connection's thread hands on nothing more.</summary>
        private static int generation;

        /// <summary>
        /// The handler runs on the main thread during Update. It receives the message converted to
        /// the class messageTypes lists for that name, or the raw JObject when the name is mapped
        /// to JObject or not listed.
        /// </summary>
        public static void Listen(string cmd, Action<object> func)
        {
            EventCenter.Add(listeners, cmd, func);
        }

        /// <summary>
        /// Undoes Listen for that name and handler.
        /// </summary>
        public static void Ignore(string cmd, Action<object> func)
        {
            EventCenter.Remove(listeners, cmd, func);
        }

        /// <summary>
        /// The handler gets (cmd, message), and the message object is the same converted instance
        /// the plain listeners of that name receive.
        /// </summary>
        public static void ListenCS(string cmd, Action<string, object> func)
        {
            EventCenter.Add(csListeners, cmd, func);
        }

        public static void IgnoreCS(string cmd, Action<string, object> func)
        {
            EventCenter.Remove(csListeners, cmd, func);
        }

        /// <summary>
        /// Connects in the background; once connected, sends the login message and raises
        /// socket_connect_success, then socket_connect_finish; or raises socket_connect_failed.
        /// </summary>
        public static void Connect(string host, int port)
        {
            // Closing first raises the generation and empties the inbox, so nothing the previous
            // connection queued, or will still try to queue, reaches the listeners of the new one.
            Close();
            // Unity objects may only be created on the main thread, so Connect belongs there.
            // DontDestroyOnLoad keeps Update pumping across scene changes.
            if (pump == null)
            {
                GameObject go = new GameObject("NetCenter");
                DontDestroyOnLoad(go);
                pump = go.AddComponent<NetCenter>();
            }
            // Captured after Close has raised the counter. For example, the first Connect moves
            // generation from 0 to 1 and the thread carries 1; a later Connect moves it to 2,
            // after which every check the old thread makes (1 != 2) fails.
            int connection = generation;
            TcpClient tcp = new TcpClient();
            // Stored before the thread starts, so a Close during the blocking connect can shut
            // this socket and make tcp.Connect throw. The resulting failure is handed under the
            // old generation and discarded.
            client = tcp;
            // A background thread, so that a thread blocked on connect or read doesn't keep the
            // process alive at exit.
            new Thread(() => Run(tcp, host, port, connection)) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Body of the reader thread, one per Connect: it connects, installs the writer, logs in,
        /// then reads lines until the stream ends or fails. Everything it reports goes through Hand
        /// or Drop with its own connection number, so once Close or another Connect has moved the
        /// generation on, it falls silent.
        /// </summary>
        private static void Run(TcpClient tcp, string host, int port, int connection)
        {
            try
            {
                // A blocking call; DNS and connection errors arrive as exceptions and become
                // socket_connect_failed.
                tcp.Connect(host, port);
            }
            catch (Exception e)
            {
                Debug.LogWarning("NetCenter connect failed: " + e.Message);
                Hand(connection, "socket_connect_failed");
                return;
            }
            // UTF-8 without a byte-order mark, so no BOM bytes precede the first JSON line.
            // AutoFlush pushes each WriteLine out immediately, and "\n" fixes the line ending on
            // every platform.
            StreamWriter output = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            lock (inbox)
            {
                // A Close or a newer Connect has run since this thread started. The thread shuts
                // this socket and leaves without touching writer or the queue, which now belong to
                // the other connection.
                if (connection != generation)
                {
                    tcp.Close();
                    return;
                }
                writer = output;
            }
            // Sent from this thread through the locked Send; if Close ran since the writer was
            // set, Send finds writer null and only logs. The login fields are read now, when the
            // socket opens, not when Connect was called.
            Send(LoginMessage());
            // Queued after the login line has been written, so success handlers run once the login
            // is on the socket.
            Hand(connection, "socket_connect_success");
            Hand(connection, "socket_connect_finish");
            try
            {
                // Reads share the socket stream with the writer but take no lock, so a ReadLine
                // blocked waiting for data never holds up Send.
                StreamReader input = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    // Blank or whitespace-only lines, such as a bare newline between messages, are
                    // skipped.
                    if (line.Trim().Length > 0)
                    {
                        // JObject.Parse throws on malformed JSON, or on a line that is not an
                        // object such as an array. That ends the loop through the catch below as
                        // socket_connect_error.
                        Hand(connection, JObject.Parse(line));
                    }
                }
                // ReadLine returned null because the stream ended. This is queued as a message
                // rather than an event, so it reaches the listeners of socket_closed through
                // Deliver, as a raw JObject because that name is not in messageTypes.
                Drop(connection, new JObject { ["cmd"] = "socket_closed" });
            }
            catch (Exception e)
            {
                // A connection closed on purpose (Close, or a newer Connect) did not fail.
                if (connection == generation)
                {
                    Debug.LogWarning("NetCenter read failed: " + e.Message);
                }
                // Drop repeats the generation check under the lock, so a deliberately closed
                // connection queues nothing and leaves the newer connection's writer alone.
                Drop(connection, "socket_connect_error");
            }
        }

        /// <summary>The connection is gone: nothing more is sent on it, and the main thread hears why.</summary>
        private static void Drop(int connection, object why)
        {
            lock (inbox)
            {
                // Only the current connection may clear writer; an old thread nulling it would cut
                // off a newer connection's writer.
                if (connection == generation)
                {
                    writer = null;
                    // why is either an event name (a string) or a JObject message, and Update
                    // tells them apart by type.
                    inbox.Enqueue(why);
                }
            }
        }

        /// <summary>
        /// Builds the bind_user request from Me and Global as they stand when the socket opens; it
        /// is called only by Run, on the reader thread.
        /// </summary>
        private static JObject LoginMessage()
        {
            JObject login = new JObject();
            login["cmd"] = "bind_user";
            login["userId"] = Me.userId;
            login["gameId"] = Global.fishGameId;
            login["clientId"] = Global.clientId;
            login["token"] = Global.token;
            return login;
        }

        /// <summary>
        /// Queues an item only if its connection is still the current one. Because the check and
        /// the enqueue hold the same lock Close takes to raise the generation, an older thread's
        /// items are refused from that moment on.
        /// </summary>
        private static void Hand(int connection, object item)
        {
            lock (inbox)
            {
                if (connection == generation)
                {
                    inbox.Enqueue(item);
                }
            }
        }

        /// <summary>Writes the message as one line; nothing is sent while not connected.</summary>
        public static void Send(JObject msg)
        {
            // One lock covers writer and the queue. Send is called from the reader thread (the
            // login) and from game code, and a StreamWriter is not safe for concurrent writes, so
            // each line goes out whole.
            lock (inbox)
            {
                // This is also the state while still connecting, after Close and after any drop;
                // the message is logged and lost, not kept for later.
                if (writer == null)
                {
                    Debug.LogWarning("NetCenter not connected, dropped " + msg.ToString(Formatting.None));
                    return;
                }
                try
                {
                    // Formatting.None keeps the JSON on one line, because each line is one
                    // message.
                    writer.WriteLine(msg.ToString(Formatting.None));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("NetCenter send failed: " + e.Message);
                    // No generation check is needed: a non-null writer belongs to the current
                    // connection, so the error is queued for it. With writer null, later sends log
                    // and drop until the next Connect.
                    writer = null;
                    inbox.Enqueue("socket_connect_error");
                }
            }
        }

        /// <summary>Closes the connection; what it had read and not yet delivered is dropped.</summary>
        public static void Close()
        {
            lock (inbox)
            {
                // Raised first, inside the lock, so from here on every Hand, Drop and writer
                // install by older threads is refused.
                generation++;
                writer = null;
                // Closing the socket makes a blocked connect or read on the old thread throw, and
                // that thread then reports under a stale generation, which is discarded.
                client?.Close();
                client = null;
            }
            // Runs after the lock is released. Items an old thread queued before the increment are
            // removed here, and none can be added after it.
            Clear();
        }

        /// <summary>Drops the messages read and not yet delivered.</summary>
        public static void Clear()
        {
            // Discards queued events as well as messages, for example a pending
            // socket_connect_success. It does not close the socket, so later reads still arrive.
            while (inbox.TryDequeue(out object _))
            {
            }
        }

        /// <summary>Asks the server to check a shot at (x, y), given as fractions of the screen.</summary>
        public static void FireVerify(long userId, int tableId, int seatId, int weaponId, float x, float y, int fireId)
        {
            // The request object comes from NetSender.WrapTableMsg with action "fire"; w.jobj is
            // what goes out once the parameters are set.
            NetSender.JObjectWrapper w = TableCall("fire", userId, tableId, seatId);
            w.SetParam("wpId", weaponId);
            w.SetParam("x", x);
            w.SetParam("y", y);
            w.SetParam("fireId", fireId);
            // Sent at once from the caller's thread; with no connection, Send logs the request and
            // it is lost.
            Send(w.jobj);
        }

        /// <summary>Asks the server whether a bullet hitting a fish at (x, y) caught it.</summary>
        public static void CatchVerify(long userId, int tableId, int seatId, int bulletId, int weaponId, int fishId, float x, float y)
        {
            // The same table_call shape as FireVerify, with action "catch" and the bullet and fish
            // ids added.
            NetSender.JObjectWrapper w = TableCall("catch", userId, tableId, seatId);
            w.SetParam("bulletId", bulletId);
            w.SetParam("wpId", weaponId);
            w.SetParam("fishId", fishId);
            w.SetParam("x", x);
            w.SetParam("y", y);
            Send(w.jobj);
        }

        /// <summary>A table request for that seat's player (the user's own or a robot's).</summary>
        private static NetSender.JObjectWrapper TableCall(string action, long userId, int tableId, int seatId)
        {
            // Every table request carries the user, table and seat, set on the wrapper
            // NetSender.WrapTableMsg builds for "table_call" and the given action.
            NetSender.JObjectWrapper w = NetSender.WrapTableMsg("table_call", action);
            w.SetParam("userId", userId);
            w.SetParam("tableId", tableId);
            w.SetParam("seatId", seatId);
            return w;
        }

        /// <summary>
        /// Runs on the main thread each frame and drains the whole queue, so every listener runs on
        /// the main thread, and a burst read between frames is delivered in one frame, in arrival
        /// order. An exception thrown while delivering ends this frame's loop: the item being
        /// delivered is lost, and the rest wait for the next frame.
        /// </summary>
        private void Update()
        {
            while (inbox.TryDequeue(out object item))
            {
                if (item is string evt)
                {
                    EventCenter.Trigger(evt);
                }
                else
                {
                    // Every non-string item is a JObject, because Run queues only parsed lines and
                    // the socket_closed object.
                    Deliver((JObject)item);
                }
            }
        }

        /// <summary>Hands the message to the listeners of its name, as the class they read.</summary>
        private static void Deliver(JObject jobj)
        {
            string cmd = (string)jobj["cmd"];
            if (cmd == "heart_beat")
            {
                // After the event is raised, heart_beat still falls through to any listeners of
                // that name.
                EventCenter.Trigger("socket_recv_heartbeat");
            }
            bool heard = listeners.TryGetValue(cmd, out List<Action<object>> list) && list.Count > 0;
            bool csHeard = csListeners.TryGetValue(cmd, out List<Action<string, object>> csList) && csList.Count > 0;
            // With nobody listening, the message is dropped unconverted, so unheard messages cost
            // no deserialisation.
            if (!heard && !csHeard)
            {
                return;
            }
            object msg = jobj;
            // Names missing from messageTypes and names mapped to JObject both reach listeners as
            // the raw JObject. For example, game_get_privilege_add_ratio_info arrives raw, which
            // is what the MsgShopThemeAddition(JObject) constructor takes.
            if (messageTypes.TryGetValue(cmd, out Type type) && type != typeof(JObject))
            {
                // Converted once, and the same object goes to every listener of both kinds, so a
                // listener that changes it changes what later listeners see. A JSON shape that
                // doesn't fit the class makes ToObject throw before any listener runs.
                msg = jobj.ToObject(type);
            }
            if (heard)
            {
                // Plain listeners run before the ones registered with ListenCS.
                EventCenter.Call(list, func => func(msg));
            }
            if (csHeard)
            {
                EventCenter.Call(csList, func => func(cmd, msg));
            }
        }
    }
}
