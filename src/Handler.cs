/*
 * Routes server replies and pushes for a fishing game client into shared data holders, popups and
 * the local event bus. Init calls one Init method per feature. Each of these registers handlers
 * with NetCenter.Listen under a message name, and a few also subscribe to EventCenter events. A
 * typical handler casts the incoming object to its message type or to a raw JObject, copies fields
 * into a static or singleton holder such as Activity.inst or GameCorsairData.inst, and then
 * triggers an EventCenter event so views can read the holder. The holder is therefore always
 * written before the event fires. Nothing is registered until Init runs on the shared
 * Handler.inst.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// Keeps only a little state of its own: the magic box click flag, the LED scope table and the
    /// god of wealth values. Every other piece of data is written into other holders.
    /// </summary>
    public class Handler
    {
        /// <summary>
        /// Registers every feature's listeners in a fixed order. InitFmod also loads the audio
        /// bundle and applies saved volumes, and InitNewBieTask only reads NewbieTaskModel.inst.
        /// </summary>
        public void Init()
        {
            InitActivity();
            InitActivityDailyTask();
            InitActivityFreeCoin();
            InitActivityGrowthBigGift();
            InitActivityHuntShark();
            InitActivityLuckyStrike();
            InitActivityMagic();
            InitGame();
            // InitLed and InitMain both listen to game_data, with OnMsgGameData and
            // OnMsgFishGameData respectively, so one game_data reply reaches both when NetCenter
            // delivers to every listener of a name.
            InitLed();
            InitLobby();
            InitMain();
            InitPlay();
            InitPlayBoss();
            InitPlayDrill();
            InitPlayHammer();
            InitPlayDragonPlate();
            InitPlayLanternFish();
            InitPlaySbomb();
            InitStore();
            InitBenefit();
            InitRoomMatch();
            InitMiniGame();
            InitGoldenPig();
            InitTreasure();
            InitArena();
            InitGrowthGift();
            InitBag();
            InitCorsair();
            InitNewbieReward();
            InitShopGift();
            InitDole();
            InitRating();
            InitArtifact();
            InitGodOfWealth();
            InitNianMonster();
            InitNewBieTask();
            InitPlayRuLaiShenZhang();
            InitWeaponPrivilege();
            InitMonopoly();
            InitAchievement();
            InitFlapFace();
            // Audio setup runs here as part of Init, next to the network listeners.
            InitFmod();
            InitActivityPearlGift();
        }

        /// <summary>
        /// Four achievement messages: the full info, a reward claim, the detail or unlock view, and
        /// the switch that opens the feature.
        /// </summary>
        public void InitAchievement()
        {
            NetCenter.Listen("game_get_achievement_info", OnMsgGetAchievementInfo);
            NetCenter.Listen("game_get_achievement_reward", OnMsgGetAchievementReward);
            NetCenter.Listen("game_get_achievement_detail", OnMsgGetAchievementUnlock);
            NetCenter.Listen("game_achievement_open", OnMsgGetAchievementOpen);
        }

        /// <summary>
        /// Replaces every achievement collection and id on Achievement.inst from one info reply,
        /// then raises show_achievement_main. The view reads the holder, so all copies must be done
        /// before the trigger.
        /// </summary>
        private void OnMsgGetAchievementInfo(object obj)
        {
            var msg = (MsgAchievementInfo)obj;
            Achievement.inst.achieveDetailsDict = msg.detailsDict;
            Achievement.inst.mainAchieveDetails = msg.mainAchieveDetails;
            Achievement.inst.achieveMains = msg.achieveMains;
            Achievement.inst.achieveSubs = msg.achieveSubs;
            Achievement.inst.main_id = msg.main_id;
            Achievement.inst.sub_id = msg.sub_id;
            Achievement.inst.achievement_id = msg.active_achievement_id;
            Achievement.inst.legend = msg.legend;
            EventCenter.Trigger("show_achievement_main");
        }
        /// <summary>
        /// Only a reply with code 0 is forwarded. The rewards, achievement detail, current
        /// achievement id and added points are passed as event arguments and are not stored on
        /// Achievement.inst.
        /// </summary>
        private void OnMsgGetAchievementReward(object obj)
        {
            var msg = (MsgAchievementReward)obj;
            if (msg.code == 0)
            {
                EventCenter.Trigger("get_achievement_reward", msg.rewards, msg.achieveDetail,msg.curAchievementId,msg.addAchievementPoint);
            }
        }

        private void OnMsgGetAchievementUnlock(object obj)
        {
            var msg = (MsgAchievementUnlock)obj;
            // The whole unlock reply is passed on, so listeners read its fields themselves.
            EventCenter.Trigger("show_achievement_unlock", msg);
        }

        /// <summary>
        /// Turns achievements on in the holder before raising show_achievement_open. The message
        /// body is cast but none of its fields are read.
        /// </summary>
        private void OnMsgGetAchievementOpen(object obj)
        {
            var msg = (MsgAchievementOpen)obj;
            Achievement.inst.isShowAchievement = true;
            EventCenter.Trigger("show_achievement_open");
        }

        public void InitActivity()
        {
            NetCenter.Listen("activity_fish_update", OnMsgActivityUpdate);
            NetCenter.Listen("activity_fish_reward", OnMsgActivityFishReward);
            NetCenter.Listen("game_update_lottery_types", OnMsgUpdateLotteryTypes);
        }

        /// <summary>
        /// Rebuilds Activity.inst.infos from scratch on each update. Only ids that already exist in
        /// Activity.inst.config are kept, and unknown ids are skipped without a log. For each kept
        /// entry the configured ActivityInfo is fetched, its isNew flag, name and data are
        /// overwritten from the message, and it is appended in message order. The event fires after
        /// the whole list is rebuilt.
        /// </summary>
        void OnMsgActivityUpdate(object obj)
        {
            MsgActivityUpdate msg;
            msg = (MsgActivityUpdate)obj;
            // The list is cleared first, so an update with no known ids leaves it empty.
            Activity.inst.infos.Clear();
           
            for (int i = 0, imax = msg.info.Count; i < imax; i++)
            {
                MsgActivityItemData item;
                item = msg.info[i];
                if (!Activity.inst.config.ContainsKey(item.Id)) continue;
                Activity.ActivityInfo info;
                info = Activity.inst.config[item.Id];
                // isNew is true only for the value 1; 0 or any other number gives false.
                info.isNew = item.isNew == 1;
                // An empty name from the server keeps the configured name. For example, the name
                // "" leaves info.name unchanged, while a non-empty name replaces it.
                info.name = item.name.Length > 0 ? item.name : info.name;
                // The activity payload must be a JObject. A cast to JObject throws for any other
                // kind of value.
                info.data = (JObject)item.info;
                Activity.inst.infos.Add(info);
            }
            EventCenter.Trigger("evt_update_activity");
        }
        /// <summary>
        /// Only signals that a fish reward arrived. The reward message is cast, but nothing from it
        /// is passed along.
        /// </summary>
        void OnMsgActivityFishReward(object obj)
        {
            var msg = (MsgActivityReward)obj;
            EventCenter.Trigger("evt_activity_fish_reward");
        }

        /// <summary>
        /// Stores the lottery type and asks the mini game views to refresh.
        /// </summary>
        private void OnMsgUpdateLotteryTypes(object obj)
        {
            var msg = (MsgLotteryTypes)obj;
            Activity.inst.lotteryType = msg.lotteryType;
            EventCenter.Trigger("mini_game_refresh");
        }

        public void InitActivityDailyTask()
        {
            NetCenter.Listen("daily_quest_update", OnMsgDailyQuestUpdate);
            NetCenter.Listen("daily_quest_reward", OnMsgDailyQuestReward);
        }
        /// <summary>
        /// Rebuilds the daily quest list and the five reward box states from one update. Each quest
        /// is joined with its config by numeric id, turned into an Item, and the list is sorted.
        /// Each box's state is then worked out from activeValue and the list of claimed boxes.
        /// </summary>
        private void OnMsgDailyQuestUpdate(object obj)
        {
            var msg = (MsgDailyTaskUpdate)obj;
            ActivityDailyTask.inst.activeValue = msg.totalValue;
            // Cleared before refilling, so each update replaces the list rather than adding to it.
            ActivityDailyTask.inst.items.Clear();
            for (int i = 0, imax = msg.list.Count; i < imax; i++)
            {
                var quest = msg.list[i];
                // quest.Id arrives as a string and is parsed with int.Parse, so a non-numeric id
                // throws here. A numeric id with no config is logged and skipped.
                Config.DailyQuest config = Config.GetDailyQuest(int.Parse(quest.Id));
                if (config == null)
                {
                  UnityEngine.Debug.LogWarning(quest.Id);
                  continue;
                }
                ActivityDailyTask.Item item = new ActivityDailyTask.Item();
                item.id = config.quest_id;
                item.icon = config.quest_icon;
                // The task text is looked up through Config.Str from the configured description
                // key, not taken from the message.
                item.task = Config.Str(config.quest_description);
                item.currVal = quest.v;
                item.goalVal = config.quest_goal;
                item.reward = config.quest_activevalue;
                // finish is derived, not sent. For example, currVal 30 with goal 30 counts as
                // finished, while 29 does not.
                item.finish = item.currVal >= item.goalVal;
                ActivityDailyTask.inst.items.Add(item);
            }
            // The comparator puts unfinished quests before finished ones, then orders by id
            // descending within each group. For example, ids 1 (finished), 2 (unfinished) and 3
            // (unfinished) sort as 3, 2, 1: the two unfinished come first with the larger id
            // first, then the finished one.
            ActivityDailyTask.inst.items.Sort((a, b) =>
            {
                if (a.finish && !b.finish) { return 1; }
                if (!a.finish && b.finish) { return -1; }
                if (a.id < b.id) { return 1; }
                if (a.id > b.id) { return -1; }
                return 0;
            });

            // There are five boxes, with config ids 1 to 5 stored at indexes 0 to 4. The threshold
            // check comes first, so a box whose active_value is above activeValue reads NotActive
            // even if its id appears in gotReward. Only reached boxes become AlreadyGot or CanGet.
            // For example, with activeValue 50 and thresholds 20, 40 and 60, boxes 1 and 2 are
            // reached and box 3 onward are NotActive.
            for (int i = 0; i < 5; i++)
            {
                // Config.GetDailyQuestReward is expected to return an entry for each id from 1 to
                // 5, because active_value is read from it directly.
                var rewardConfig = Config.GetDailyQuestReward(i+1);
                if (ActivityDailyTask.inst.activeValue < rewardConfig.active_value)
                {
                    ActivityDailyTask.inst.rewardStatue[i] = (int)ActivityDailyTask.BoxStatue.NotActive;
                }
                else
                {
                    // gotReward holds 1-based box ids, so index i is checked as i + 1.
                    if (msg.gotReward.Contains(i + 1))
                    {
                        ActivityDailyTask.inst.rewardStatue[i] = (int)ActivityDailyTask.BoxStatue.AlreadyGot;
                    }
                    else
                    {
                        ActivityDailyTask.inst.rewardStatue[i] = (int)ActivityDailyTask.BoxStatue.CanGet;
                    }
                }
            }
            EventCenter.Trigger("evt_daily_task_show_mainview");
        }
        /// <summary>
        /// Recomputes the five box states with the same rules as OnMsgDailyQuestUpdate. It uses the
        /// stored activeValue, which this reply does not change, and this reply's gotReward list.
        /// It then replaces the gift list.
        /// </summary>
        private void OnMsgDailyQuestReward(object obj)
        {
            var msg = (MsgDailyTaskReward)obj;
            for (int i = 0; i < 5; i++)
            {
                var rewardConfig = Config.GetDailyQuestReward(i + 1);
                if (ActivityDailyTask.inst.activeValue < rewardConfig.active_value)
                {
                    ActivityDailyTask.inst.rewardStatue[i] = (int)ActivityDailyTask.BoxStatue.NotActive;
                }
                else
                {
                    if (msg.gotReward.Contains(i + 1))
                    {
                        ActivityDailyTask.inst.rewardStatue[i] = (int)ActivityDailyTask.BoxStatue.AlreadyGot;
                    }
                    else
                    {
                        ActivityDailyTask.inst.rewardStatue[i] = (int)ActivityDailyTask.BoxStatue.CanGet;
                    }
                }
            }
            // Clear followed by AddRange makes gifts exactly the reply's gifts, in reply order.
            ActivityDailyTask.inst.gifts.Clear();
            ActivityDailyTask.inst.gifts.AddRange(msg.gifts);
            
            // A rewardLevel below 5 is an ordinary box claim. A value of 5 or more is treated as
            // the big box, whose event also carries position_id.
            if (msg.rewardLevel < 5)
            {
                EventCenter.Trigger("evt_daily_task_box_getreward");
            }
            else
            {
                EventCenter.Trigger("evt_daily_box_bigreward", msg.position_id);
            }
        }

        public void InitActivityFreeCoin()
        {
            NetCenter.Listen("game_get_free_coin_info", OnMsgFreeCoinGetInfo);
            NetCenter.Listen("game_get_free_coin_rewards", OnMsgFreeCoinReward);
        }
        /// <summary>
        /// Copies the free coin counters straight from the reply. coinSeconds takes freeCoinCounter
        /// and coinGain takes freeCoinGain.
        /// </summary>
        private void OnMsgFreeCoinGetInfo(object obj)
        {
            var msg = (MsgFreeCoinGetInfo)obj;
            ActivityFreeCoin.inst.coinSeconds = msg.freeCoinCounter;
            ActivityFreeCoin.inst.rouletteCounter = msg.rouletteCounter;
            ActivityFreeCoin.inst.diceCounter = msg.diceCounter;
            ActivityFreeCoin.inst.coinGain = msg.freeCoinGain;
            EventCenter.Trigger("free_coin_info");
        }
        private void OnMsgFreeCoinReward(object obj)
        {
            var msg = (MsgFreeCoinReward)obj;
            // Code 6 shows a configured text and stops. Any other nonzero code stops without a
            // message, so only code 0 reaches the fields below.
            if (msg.code == 6)
            {
                MessageBox.Inst.Show(Config.Str("string_mianfeijinbitishi"));
                return;
            }
            if (msg.code != 0) return;
            ActivityFreeCoin.inst.type = msg.type;
            // The stored gain leaves out the artifact bonus, which is kept separately in
            // artifactChip. For example, gain 1200 with artifactChip 200 stores 1000.
            ActivityFreeCoin.inst.gain = msg.gain - msg.artifactChip;
            ActivityFreeCoin.inst.vipLevel = msg.vipLevel;
            ActivityFreeCoin.inst.vipReward = msg.vipReward;
            ActivityFreeCoin.inst.baseChip = msg.baseChip;
            ActivityFreeCoin.inst.factor = msg.factor;
            ActivityFreeCoin.inst.msgArtifactAddition = msg.artifactItem;
            ActivityFreeCoin.inst.artifactChip = msg.artifactChip;
            // SetReward runs after every field above has been written, and the event is raised
            // last.
            ActivityFreeCoin.inst.SetReward();
            EventCenter.Trigger("free_coin_reward");
        }

        public void InitActivityGrowthBigGift()
        {
            NetCenter.Listen("game_grow_up_fund_list", OnMsgGrowthBigGiftUpdate);
            NetCenter.Listen("game_grow_up_fund_get_reward", OnMsgGrowthBigGiftReward);
        }
        /// <summary>
        /// A nonzero code shows the server's reason text and leaves the holder unchanged.
        /// </summary>
        private void OnMsgGrowthBigGiftUpdate(object obj)
        {
            var msg = (MsgGrowUpUpdate)obj;
            if (msg.code != 0)
            {
                MessageBox.Inst.Show(msg.reason);
                return;
            }
            // isUnlock comes from an integer flag: 1 gives true and any other value gives false.
            ActivityGrowthBigGift.inst.isUnlock = msg.isUnlock == 1;
            ActivityGrowthBigGift.inst.gunUpReward = msg.gunUpReward;
            ActivityGrowthBigGift.inst.growUpFundReward = msg.growUpFundReward;
            EventCenter.Trigger("evt_grow_up_update");
        }

        /// <summary>
        /// On failure, shows the reason and stops. On success, refreshes both reward tables, raises
        /// the update event, then converts each reward name to a client item id through
        /// Config.GetItemId and shows all rewards in one view. isUnlock is not touched here.
        /// </summary>
        private void OnMsgGrowthBigGiftReward(object obj)
        {
            var msg = (MsgGrowUpReward)obj;
            if (msg.code != 0) {
                MessageBox.Inst.Show(msg.reason);
                return;
            }
            ActivityGrowthBigGift.inst.gunUpReward = msg.gunUpReward;
            ActivityGrowthBigGift.inst.growUpFundReward = msg.growUpFundReward;
            EventCenter.Trigger("evt_grow_up_update");
            List<MsgGiftItem> itemList = new List<MsgGiftItem>();
            foreach (var reward in msg.rewardList)
            {
                MsgGiftItem msgGift = new MsgGiftItem(Config.GetItemId(reward.name), reward.count);
                itemList.Add(msgGift);
            }
            GameReward.Inst.ShowReward(itemList);
        }

        /// <summary>
        /// The enter reply fills ActivityHuntShark.inst. The hit, firecracker and buy replies react
        /// to results, and the two rank replies fill the ranking lists.
        /// </summary>
        public void InitActivityHuntShark()
        {
            NetCenter.Listen("game_enterCNYDefend", OnMsgHuntShark);
            NetCenter.Listen("game_hitNian", OnMsgHitNian);
            NetCenter.Listen("game_getFirecracker", OnMsgGetFirecracker);
            NetCenter.Listen("game_getCNYRank", OnMsgHeroRank);
            NetCenter.Listen("game_getCNYSingleDamageRank", OnMsgHurtRank);
            NetCenter.Listen("game_buyFirecrackerByConch", OnMsgBuyFirecracker);
        }
        /// <summary>
        /// Copies the event state. isReceived becomes true only for 1, and the count of big
        /// firecrackers is stored as torpedo.
        /// </summary>
        void OnMsgHuntShark(object obj)
        {
            var msg = (MsgNewYearBattle)obj;
            ActivityHuntShark.inst.can_get_bfirecracker = msg.can_get_bfirecracker;
            ActivityHuntShark.inst.isReceived = msg.isReceived == 1;
            ActivityHuntShark.inst.torpedo = msg.big_firecrackers;
            ActivityHuntShark.inst.currHp = msg.nian_hp;
            ActivityHuntShark.inst.fullHp = msg.nian_full_hp;
            ActivityHuntShark.inst.vipPrivilege = msg.vipPrivilege;
            ActivityHuntShark.inst.fishDrop = msg.fishDrop;
            EventCenter.Trigger("update_new_year_data");
        }

        /// <summary>
        /// A nonzero reason maps to a tip. Reasons 1, 2 and 99 have their own text, and any other
        /// value falls back to the general error text. The tip is shown and the handler returns.
        /// Only reason 0 starts the beast action, passing reward, damage and artifact addition.
        /// </summary>
        void OnMsgHitNian(object obj)
        {
            var msg = (MsgNewYearHitNian)obj;
            if (msg.reason != 0)
            {
                string str = "内部错误";
                if(msg.reason == 1)
                {
                    str = "道具数量不够";
                }
                else if(msg.reason == 2)
                {
                    str = "钻石不足";
                }else if (msg.reason == 99)
                {
                    str = "不在活动时间内";
                }
                MessageTip.Inst.Show(str, 2);
                return;
            }
            EventCenter.Trigger("run_beast_action", msg.rwx, msg.damage,msg.artifactAddition);
        }

        /// <summary>
        /// On failure, reasons 1 and 99 get their own tip and any other reason gets the general
        /// error text. On success the enter data is requested again so OnMsgHuntShark refreshes the
        /// holder.
        /// </summary>
        void OnMsgGetFirecracker(object obj)
        {
            var msg = (MsgGetFireCracker)obj;
            if (msg.reason != 0)
            {
                string str = "内部错误";
                if (msg.reason == 1)
                {
                    str = "今日已领过炮竹";
                }else if (msg.reason == 99)
                {
                    str = "不在活动时间内";
                }
                MessageTip.Inst.Show(str, 2);
                return;
            }
            // The request channel depends on where the player is: table_call2 while a game is
            // running, and the game channel otherwise.
            if (Game.playing)
            {
                NetSender.SendTableMsg("table_call2", "enterCNYDefend");
            }else
            {
                NetSender.SendTableMsg("game", "enterCNYDefend");
            }
        }

        /// <summary>
        /// Stores the player's own rank and score and the rank rows. It then clears the hero reward
        /// list taken from heroItems and refills it by flattening the tiered reward lists in tier
        /// order, so each reply replaces the previous contents.
        /// </summary>
        void OnMsgHeroRank(object obj)
        {
            MsgSeckillingRank msg = (MsgSeckillingRank)obj;
            ActivityHuntShark.inst.myRank = msg.myself.rank;
            ActivityHuntShark.inst.myScore = msg.myself.score;
            ActivityHuntShark.inst.heros = msg.rankDatas;
            List<MsgSeckillingRank.RankRewardClass> items = ActivityHuntShark.inst.heroItems;
            items.Clear();
            foreach (var tier in msg.rankRewardForClientShow)
            {
                foreach (var item in tier)
                {
                    items.Add(item);
                }
            }
            EventCenter.Trigger("update_ranking_data");
        }

        /// <summary>
        /// Turns the server timestamp into a date whose month and day are stored, then builds
        /// today's and yesterday's rank rows. Each row's rank is its position starting at 1. Each
        /// row takes its reward from the same index of everydaySuperRewardForClientShow, so that
        /// list is expected to be at least as long as each rank list.
        /// </summary>
        void OnMsgHurtRank(object obj)
        {
            MsgHeroRankData msg = (MsgHeroRankData)obj;
            System.DateTime now = Utils.Timestamp2Date(msg.res.nowTs);
            ActivityHuntShark.inst.month = now.Month;
            ActivityHuntShark.inst.day = now.Day;
            ActivityHuntShark.inst.maxHurt = msg.res.ownScore;
            ActivityHuntShark.inst.rank = msg.res.ownRank;

            // Both row lists are cleared before refilling, so a reply always replaces them.
            ActivityHuntShark.inst.hurtItems.Clear();
            for (int i = 0, imax = msg.res.nowRanks.Count; i < imax; i++)
            {
                var rank = msg.res.nowRanks[i];
                var reward = msg.res.everydaySuperRewardForClientShow[i];
                ActivityHuntShark.HurtItem item = new ActivityHuntShark.HurtItem();
                item.rank = i + 1;
                item.itemIcon = Config.GetItemIcon(reward.name);
                item.itemCount = reward.count;
                item.userName = rank.un;
                item.score = rank.score;
                ActivityHuntShark.inst.hurtItems.Add(item);
            }

            ActivityHuntShark.inst.yesterday.Clear();
            for (int i = 0, imax = msg.res.ysRanks.Count; i < imax; i++)
            {
                var rank = msg.res.ysRanks[i];
                var reward = msg.res.everydaySuperRewardForClientShow[i];
                ActivityHuntShark.HurtItem item = new ActivityHuntShark.HurtItem();
                item.rank = i + 1;
                item.itemIcon = Config.GetItemIcon(reward.name);
                item.itemCount = reward.count;
                item.userName = rank.un;
                item.score = rank.score;
                ActivityHuntShark.inst.yesterday.Add(item);
            }
            EventCenter.Trigger("activity_cnysingdamagerank");
        }

        /// <summary>
        /// Reads result.code from raw JSON, and any nonzero code returns without a tip. On success,
        /// raises get_fire_result and requests the enter data again: through table_call2 while
        /// playing, and through SendFishMsg on the game channel otherwise.
        /// </summary>
        void OnMsgBuyFirecracker(object obj)
        {
            var msg = (JObject)obj;
            int code = (int)msg["result"]["code"];
            if (code != 0) {
                return;
            }
            EventCenter.Trigger("get_fire_result");
            if (Game.playing)
            {
                NetSender.SendTableMsg("table_call2", "enterCNYDefend");
            }else 
            {
                NetSender.SendFishMsg("game", "enterCNYDefend");
            }
        }

        /// <summary>
        /// The replies to the lucky strike's requests that LuaUtils sends: a draw and a box give a
        /// reward, eggs are bought.
        /// </summary>
        public void InitActivityLuckyStrike()
        {
            NetCenter.Listen("game_lucky_strike_draw", OnMsgLuckyStrikeReward);
            NetCenter.Listen("game_second_anniversary_lottery_lock_box_reward", OnMsgLuckyStrikeReward);
            NetCenter.Listen("game_second_anniversary_buy_egg", OnMsgLuckyStrikeBuyEgg);
        }
        /// <summary>
        /// Fills ActivityLuckyStrike.inst from the lottery info: the activity date range, whether a
        /// free draw is available, the refresh wait, and one display item per lottery slot. Slots
        /// with reward items show their first item, and slots whose item config is missing are
        /// skipped, so the item list can be shorter than the slot list.
        /// </summary>
        void OnMsgLuckyStrikeInfo(object obj)
        {
            var msg = (MsgSecondAnniversaryLotteryInfo)obj;
            var info = msg.activity_info["activity_info"];
            ActivityLuckyStrike.inst.actDate = Utils.Timestamp2Date(info.start_time, info.end_time);
            // free_lottery_states 0 means a free draw is available; any other value means it is
            // not.
            ActivityLuckyStrike.inst.canFreeDraw = info.lottery_count_info["free_lottery_states"] == 0;
            ActivityLuckyStrike.inst.waitSecond = info.lottery_count_info["refresh_interval"];
            ActivityLuckyStrike.inst.items.Clear();
            foreach (var lottery in info.lottery_rewards_info)
            {
                // item empty = rank item
                if (lottery.item.Count > 0)
                {
                    var reward = lottery.item[0];
                    var config = Utils.GetItem(reward.name);
                    if (config == null) continue;
                    ActivityLuckyStrike.Item item = new ActivityLuckyStrike.Item();
                    // Item 3513 gets a fixed turret title. Every other item is titled with the
                    // slot's points value appended to a fixed prefix.
                    if(config.itemId == 3513)
                    {
                        item.title = "炮台-龙王";
                    }else{
                        item.title = "积分-" +  lottery.points;
                    }
                    item.name = Config.Str(config.itemName);
                    item.desc = Config.Str(config.itemDesc);
                    item.icon = config.icon;
                    item.count = reward.count;
                    ActivityLuckyStrike.inst.items.Add(item);
                }
                else
                {
                    // A slot without items gets a fixed placeholder entry with count 1 and a fixed
                    // icon.
                    ActivityLuckyStrike.Item item = new ActivityLuckyStrike.Item();
                    item.name = "随机神器";
                    item.desc = "随机神器";
                    item.title = "随机神器";
                    item.icon = "icon_sq_yuwangding";
                    item.count = 1;
                    ActivityLuckyStrike.inst.items.Add(item);
                }
            }
            EventCenter.Trigger("refresh_activity_info");
        }
        /// <summary>
        /// Builds the player's own rank row from Me, plus the server's rank and score, then builds
        /// one row for each ranked entry. The own reward icon and count are filled only when
        /// rank_reward has entries. The other rows read name and count from rank_reward directly.
        /// </summary>
        void OnMsgLuckyStrikeRank(object obj)
        {
            var msg = (MsgSecondAnniversaryLotteryRanking)obj;
            var info = msg.rankInfo["rankInfo"];
            var myInfo = info.my_rank_info["my_rank_info"];
            ActivityLuckyStrike.RankItem myRank = new ActivityLuckyStrike.RankItem();
            myRank.rank = myInfo.rank;
            myRank.head = Me.headUrl;
            myRank.name = Me.name;
            myRank.vip = Me.vipLevel;
            myRank.score = myInfo.rank_score;
            if(myInfo.rank_reward.Count > 0)
            {
                myRank.itemIcon = Config.GetItemIcon((string)myInfo.rank_reward["name"]);
                myRank.itemCount = (int)myInfo.rank_reward["count"];
            }
            ActivityLuckyStrike.inst.myrank = myRank;
            // Cleared first, so each reply replaces the ranking rows.
            ActivityLuckyStrike.inst.ranks.Clear();
            foreach (var rank in info.rank_info)
            {
                ActivityLuckyStrike.RankItem item = new ActivityLuckyStrike.RankItem();
                item.rank = rank.rank;
                item.head = rank.head_url;
                item.name = rank.user_name;
                item.vip = rank.vip_level;
                item.score = rank.rank_score;
                item.itemIcon = Config.GetItemIcon((string)rank.rank_reward["name"]);
                item.itemCount = (int)rank.rank_reward["count"];
                ActivityLuckyStrike.inst.ranks.Add(item);
            }
            EventCenter.Trigger("lottery_rank_info");
        }

        /// <summary>
        /// res_code -1 and -2 show fixed messages, and only 0 forwards the whole reply. Any other
        /// code does nothing. The three checks are separate ifs, but one value can match at most
        /// one of them.
        /// </summary>
        private void OnMsgLuckyStrikeReward(object obj)
        {
            var msg = (MsgSecondAnniversaryLotteryReward)obj;
            if (msg.res_code == -1)
            {
                MessageBox.Inst.Show("活动已结束");
            }
            if (msg.res_code == -2)
            {
                MessageBox.Inst.Show("活动未开放");
            }
            if (msg.res_code == 0)
            {
                EventCenter.Trigger("refresh_lottery_resutl", msg);
            }
        }

        /// <summary>
        /// Codes 1 and 2 show error messages. Every other code, including 0, is treated as success.
        /// The reward dictionary's keys become item ids and its values become counts, the rewards
        /// are shown, and lottery_buy_egg is raised with the new egg count.
        /// </summary>
        void OnMsgLuckyStrikeBuyEgg(object obj)
        {
            var msg = (MsgSecondAnniversaryLotteryBuyEgg)obj;
            if (msg.code == 1)
            {
                MessageBox.Inst.Show("购买数量错误");
            }
            else if (msg.code == 2)
            {
                MessageBox.Inst.Show("点券不足");
            }
            else
            {
                List<MsgGiftItem> msgGiftItems = new List<MsgGiftItem>();
                foreach (var item in msg.res.rewards)
                {
                    MsgGiftItem msgGift = new MsgGiftItem(item.Key, item.Value);
                    msgGiftItems.Add(msgGift);
                }
                GameReward.Inst.ShowReward(msgGiftItems);
                EventCenter.Trigger("lottery_buy_egg",msg.res.eggCount);
            }
        }

        /// <summary>
        /// Besides three magic box replies, listens for the local MAGIC_CLICK_OPEN event, which
        /// sets isClickOpenBtn.
        /// </summary>
        public void InitActivityMagic()
        {
            NetCenter.Listen("game_get_magicbox_info", OnMsgMagicBoxInfo);
            NetCenter.Listen("game_get_magicbox_rewards", OnMsgMagicRewardList);
            NetCenter.Listen("game_magicbox_slot", OnMsgMagicSlotResultHandle);

            EventCenter.Listen("MAGIC_CLICK_OPEN", ChangeIsClickOpenBtn);
        }

        /// <summary>
        /// Set when the open button is clicked and cleared by the next box info reply. While it is
        /// set, that reply also requests the reward list. This flag is the only link between the
        /// click and the follow-up request.
        /// </summary>
        bool isClickOpenBtn;
        private void ChangeIsClickOpenBtn(params object[] obj)
        {
            isClickOpenBtn = true;
        }

        /// <summary>
        /// Creates AllMagicData.inst on first use and stores the info. Raises MAGIC_FINISH when the
        /// box is not open, then raises MAGIC_BASE_INFO in every case.
        /// </summary>
        private void OnMsgMagicBoxInfo(object obj)
        {
            var info = (MsgMagicBoxInfo)obj;
            if (AllMagicData.inst == null)
            {
                AllMagicData.inst = new AllMagicData();
            }
            AllMagicData.inst.msgMagicBoxInfo = info;
            if (!info.isOpen)
            {
                EventCenter.Trigger("MAGIC_FINISH");
            }
            EventCenter.Trigger("MAGIC_BASE_INFO");

            // The flag is cleared before the request, so one click leads to exactly one reward
            // list request.
            if (isClickOpenBtn)
            {
                isClickOpenBtn = false;
                NetSender.RequestMagicRewardList();
            }
        }

        /// <summary>
        /// When no data holder exists yet, info and reward list requests are sent, and the holder is
        /// made so that the current reply is still stored right after.
        /// </summary>
        private void OnMsgMagicRewardList(object obj)
        {
            var rewardList = (MsgMagicRewardList)obj;
            if (AllMagicData.inst == null)
            {
                NetSender.RequestMagicInfo();
                NetSender.RequestMagicRewardList();
                AllMagicData.inst = new AllMagicData();
            }
            AllMagicData.inst.msgMagicRewardList = rewardList;
            EventCenter.Trigger("MAGIC_REWARDS_LIST");
        }

        /// <summary>
        /// Writes into AllMagicData.inst, which an info or reward list reply creates. The result is
        /// stored before MAGIC_SLOT_RESULT is raised.
        /// </summary>
        private void OnMsgMagicSlotResultHandle(object obj) {
            var MsgMagicSlotResult = (MsgMagicSlotResult)obj;
            AllMagicData.inst.msgMagicSlotResult = MsgMagicSlotResult;
                EventCenter.Trigger("MAGIC_SLOT_RESULT");
        }

        #region 鱼小丸

        /// <summary>
        /// Seven pearl gift messages. Most store the reply on PearlGiftData.inst and raise a
        /// ZHENZHU event.
        /// </summary>
        public void InitActivityPearlGift()
        {
            NetCenter.Listen("game_peal_present_res_info", OnMsgPearlResInfo);
            NetCenter.Listen("game_peal_present_open_check", OnMsgPearlShowDock);
            NetCenter.Listen("game_notify_peal_task_info", OnMsgPearlTaskInfo);            
            NetCenter.Listen("game_peal_present_reward", OnMsgPresentReward);
            NetCenter.Listen("game_peal_present_discount_gift_info", OnMsgPearlBankruptGift);
            NetCenter.Listen("game_peal_present_free_discount_rewards", OnMsgPearlBkrptFreeGift);
            NetCenter.Listen("game_peal_present_notice", OnMsgPearlPresentNotice);
        }

        /// <summary>
        /// Reads result.peal_res_name from raw JSON into Hall.pearl_res. No event is raised.
        /// </summary>
        void OnMsgPearlResInfo(object msg)
        {
            var data = (JObject)msg;
            data = (JObject)data["result"];
            string pearlRes = (string)data["peal_res_name"];
            Hall.pearl_res = pearlRes;
        }

        /// <summary>
        /// Walks down to result.notice_info and stores countdown_sec as the lobby countdown before
        /// raising ZHENZHU_LOBBY_TIME.
        /// </summary>
        void OnMsgPearlPresentNotice(object msg)
        {
            var data = (JObject)msg;
            data = (JObject)data["result"];
            data = (JObject)data["notice_info"];
            PearlGiftData.inst.lobbyCountDown = (int)data["countdown_sec"];
            EventCenter.Trigger("ZHENZHU_LOBBY_TIME");
        }

        /// <summary>
        /// Stores whether the dock is open, then asks the dock view to update.
        /// </summary>
        void OnMsgPearlShowDock(object msg)
        {
            MsgPearlGameShowDock data = (MsgPearlGameShowDock)msg;
            PearlGiftData.inst.isShowDock = data.isOpen;
            EventCenter.Trigger("ZHENZHU_UPDATE_DOCK");
        }

        /// <summary>
        /// When fish_id is 0, the reply replaces the stored task info. Otherwise it describes a
        /// pearl produced by a fish: it is stored in fishCreatePearl, and only its countdown is
        /// copied into the stored task info. That path therefore expects an earlier task info reply
        /// to be stored.
        /// </summary>
        void OnMsgPearlTaskInfo(object msg)
        {
            MsgPearlGiftTaskInfo data = (MsgPearlGiftTaskInfo)msg;

            // 不是鱼产出任务
            if (data.fish_id == 0)
            {
                PearlGiftData.inst.msgPearlGiftTaskInfo = data;
                EventCenter.Trigger("ZHENZHU_UPDATE_TASK");
                return;
            }

            PearlGiftData.inst.fishCreatePearl = data;
            PearlGiftData.inst.msgPearlGiftTaskInfo.countdown_sec = data.countdown_sec;
            EventCenter.Trigger("ZHENZHU_CREATE");
        }

        /// <summary>
        /// Stores the reward reply and copies its countdown into the stored task info, which an
        /// earlier task info reply is expected to have set. ZHENZHU_FINISH_TASK is raised
        /// afterwards.
        /// </summary>
        void OnMsgPresentReward(object msg)
        {
            PearlGiftData.inst.msgPearlPresentReward = (MsgPearlPresentReward)msg;
            PearlGiftData.inst.msgPearlGiftTaskInfo.countdown_sec = PearlGiftData.inst.msgPearlPresentReward.countdown_sec;
            EventCenter.Trigger("ZHENZHU_FINISH_TASK");
        }

        /// <summary>
        /// The bankrupt gift info and the free bankrupt gift each replace their own field before
        /// their event fires.
        /// </summary>
        void OnMsgPearlBankruptGift(object msg)
        {
            PearlGiftData.inst.msgPearlBankruptGift = (MsgPearlBankruptGift)msg;
            EventCenter.Trigger("ZHENZHU_BANKRUPT_GIFTINFO");
        }

        void OnMsgPearlBkrptFreeGift(object msg)
        {
            PearlGiftData.inst.msgPearlBankruptFreeGift = (MsgPearlBankruptFreeGift)msg;
            EventCenter.Trigger("ZHENZHU_BANKRUPT_FREE_SUCCESS");
        }

        #endregion

        /// <summary>
        /// Arena listeners. The three limited-time task messages share one handler.
        /// </summary>
        public void InitArena()
        {
            NetCenter.Listen("match_list", OnMsgArenaMatchList);
            NetCenter.Listen("match_info", OnMsgArenaMatchInfo); 
            NetCenter.Listen("match_enter", OnMsgArenaMatchEnter);
            NetCenter.Listen("match_famous", OnMsgArenaMatchFamous);
            NetCenter.Listen("match_reward_list", OnMsgArenaMatchRewardList);
            NetCenter.Listen("match_info_ystd", OnMsgArenaMatchInfoYstd);
            NetCenter.Listen("match_reward", OnMsgArenaMatchReward);
            NetCenter.Listen("match_end_notify", OnMsgArenaMatchEndNotify);
            NetCenter.Listen("match_result", OnMsgArenaMatchResult);
            NetCenter.Listen("tlmt_task_ready", OnMsgArenaMatchTlmtTask);
            NetCenter.Listen("tlmt_task_start", OnMsgArenaMatchTlmtTask);
            NetCenter.Listen("tlmt_task_finish", OnMsgArenaMatchTlmtTask);
        }
        /// <summary>
        /// Replaces the arena room list. The two Debug.Log calls are its only other effect.
        /// </summary>
        void OnMsgArenaMatchList(object msg)
        {
            var recv = (MsgArenaList)msg;
            Debug.Log("OnMsgArenaMatchList");
            Arena.inst.matchList = recv.rooms;
            Debug.Log("Arena.inst.matchList:"+ Arena.inst.matchList.Count);
        }

        /// <summary>
        /// Stores the info before showing the ArenaMain popup, so the data is in place when the
        /// popup opens.
        /// </summary>
        void OnMsgArenaMatchInfo(object msg)
        {
            Arena.inst.arenaInfo = (MsgArenaInfo)msg;
            Popup.Show<ArenaMain>("ui_arena_lobby", "arena_main");
            Debug.Log("OnMsgArenaMatchInfo");
        }

        /// <summary>
        /// Handles a refused arena entry. The reason picks a tip: 5 and 6 share one, and reasons
        /// outside 1 to 8 leave the tip empty. The message box is shown with a callback that loads
        /// the lobby scene, and LeaveGame is sent immediately after, without waiting for the box.
        /// </summary>
        void OnMsgArenaMatchEnter(object msg)
        {
            var recv = (JObject)msg;
            var result = (JObject)recv.GetValue("result");
            var reason = (int)result.GetValue("reason");
            var tip = "";
            switch (reason)
            {
                case 1:
                    tip = "比赛时间为每日 09:00--24:00，报名截止时间23：30，请您准时参赛赢大奖！";
                    break;
                case 2:
                    tip = "抱歉，比赛报名截止时间为23:30，请您准时参赛赢大奖哦！";
                    break;
                case 3:
                    tip = "不满足报名条件";
                    break;
                case 4:
                    tip = "非常抱歉，您再次报名需要的钻石不足，无法参赛。";
                    break;
                case 5:
                case 6:
                    tip = "哇哦，开始游戏失败了。请您再次尝试开始比赛。";
                    break;
                case 7:
                    tip = "报名参加大奖赛，您需要先解锁1000倍炮台哦~";
                    break;
                case 8:
                    tip = "非常抱歉，您需要持有至少100000金币才能报名参加大奖赛哦~";
                    break;
            }
            MessageBox.Inst.Show(() =>
            {
                SceneLoading.LoadScene("lobby");
            }, tip);

            NetSender.LeaveGame();
        }

        /// <summary>
        /// Shows the ArenaKing popup, and passes the reply to it only when Popup.Show returns a
        /// view.
        /// </summary>
        void OnMsgArenaMatchFamous(object msg)
        {
            var recv = (MsgArenaFamous)msg;
            var ui = Popup.Show<ArenaKing>("ui_arena_lobby", "arena_king");
            if (ui != null)
            {
                ui.SetData(recv);
            }
        }

        /// <summary>
        /// The first reward list, received while matchRewardInfo is null, opens the reward popup.
        /// Later replies only replace the data and raise recv_arena_reward_info, so the popup opens
        /// only while matchRewardInfo is null.
        /// </summary>
        void OnMsgArenaMatchRewardList(object msg)
        {
            if (Arena.inst.matchRewardInfo == null)
            {
                Arena.inst.matchRewardInfo = (MsgArenaRewardList)msg;
                var ui = Popup.Show<ArenaReward>("ui_arena_lobby", "arena_reward");
                if (ui != null)
                {
                    ui.SetData();
                }
                return;
            }
            Arena.inst.matchRewardInfo = (MsgArenaRewardList)msg;
            EventCenter.Trigger("recv_arena_reward_info", Arena.inst.matchRewardInfo);
        }

        /// <summary>
        /// Shows the yesterday popup and passes the reply to it only when a view is returned.
        /// </summary>
        void OnMsgArenaMatchInfoYstd(object msg)
        {
            var recv = (MsgArenaYstd)msg;
            var ui = Popup.Show<ArenaYest>("ui_arena_lobby", "arena_yesterday");
            if (ui != null)
            {
                ui.SetData(recv);
            }
        }

        /// <summary>
        /// Reason 0 shows the rewards and requests the reward list again, which comes back through
        /// OnMsgArenaMatchRewardList. Any other reason shows a retry message.
        /// </summary>
        void OnMsgArenaMatchReward(object msg)
        {
            var recv = (MsgArenaReward)msg;
            if (recv.reason == 0)
            {
                GameReward.Inst.ShowReward(recv.reward);
                NetSender.ArenaRewardList();
                return;
            }
            MessageBox.Inst.Show("奖励领取失败,稍后重试");
        }

        /// <summary>
        /// Reads result.minutesLeft as an int from raw JSON and forwards it.
        /// </summary>
        void OnMsgArenaMatchEndNotify(object obj)
        {
            var msg = (JObject)obj;
            var recv = (JObject)msg.GetValue("result");
            var minutesLeft = (int)recv.GetValue("minutesLeft");
            EventCenter.Trigger("arena_task_end_notify", minutesLeft);
        }

        /// <summary>
        /// Reasons -1 and 0 end normally and pass the result on. Any other reason aborts, shows a
        /// message and leaves the game through GotoLobby.
        /// </summary>
        void OnMsgArenaMatchResult(object msg)
        {
            var recv = (MsgArenaMatchResult)msg;
            if (recv.reason == -1 || recv.reason == 0)
            {
                EventCenter.Trigger("arena_end", recv);
                return;
            }
            EventCenter.Trigger("arena_abortion");
            MessageBox.Inst.Show(GotoLobby, "您在24:00比赛结束前没能完成比赛，下次要抓紧时间哦");
        }

        void OnMsgArenaMatchTlmtTask(object msg)
        {
            var recv = (MsgArenaTlmtTask)msg;
            EventCenter.Trigger("arena_task", recv);
        }
        /// <summary>
        /// Used as the message box callback; it sends LeaveGame.
        /// </summary>
        void GotoLobby()
        {
            NetSender.LeaveGame();
        }

        public void InitArtifact()
        {
            NetCenter.Listen("game_get_artifact_upgrade_conf", OnMsgGetArtifactConfig);
            NetCenter.Listen("game_get_artifact_info", OnMsgGetArtifactInfo);
            NetCenter.Listen("game_use_artifact", OnMsgArtifactUpgrade);
        }
        /// <summary>
        /// Stores the upgrade config and descriptions in static ArtifactData fields. No event is
        /// raised.
        /// </summary>
        void OnMsgGetArtifactConfig(object obj)
        {
            var msg = (MsgArtifactConfig)obj;
            ArtifactData.config = msg.dict;
            ArtifactData.desc = msg.desc;
        }
        /// <summary>
        /// Replaces the item list. For items with a state above 1, copies the addition of item 3555
        /// to reward_addition and of item 3556 to buy_addition. This handler only writes these two
        /// additions and never clears them, so an item whose state drops to 1 or below leaves its
        /// last value in place.
        /// </summary>
        void OnMsgGetArtifactInfo(object obj)
        {
            var msg = (MsgGetArtifactInfo)obj;
            ArtifactData.items = msg.items;
            for (int i = 0; i < msg.items.Count; i++)
            {
                var item = msg.items[i];
                if(item.state > 1)
                {
                    if(item.itemId == 3555)
                    {
                        ArtifactData.reward_addition = item.addition;
                    }
                    else if(item.itemId == 3556)
                    {
                        ArtifactData.buy_addition = item.addition;
                    }
                }
            }
            EventCenter.Trigger("artifact_update");
        }
        /// <summary>
        /// On code 0, asks for the artifact info again so OnMsgGetArtifactInfo refreshes the items,
        /// then raises artifact_use.
        /// </summary>
        void OnMsgArtifactUpgrade(object obj)
        {
            var msg = (MsgArtifactUse)obj;
            if (msg.code == 0)
            {
                NetSender.SendFishMsg("game", "get_artifact_info");
                EventCenter.Trigger("artifact_use");
            }
        }

        /// <summary>
        /// Bag and item replies. The item list goes to Bag.inst, and most of the other replies show
        /// result messages.
        /// </summary>
        void InitBag()
        {
            NetCenter.Listen("item_list", OnMsgItemList);
            NetCenter.Listen("item_fish_buy", OnMsgItemBuy);
            NetCenter.Listen("game_present", OnMsgPresent);
            NetCenter.Listen("crystalResolve", OnMsgCrystalResolve);
            NetCenter.Listen("item_fish_recycle", OnMsgItemFishRecycle);
            NetCenter.Listen("user_synthetic_bomb", OnSyntheticBomb);
            NetCenter.Listen("game_user_laser_box", OnMsgUserLaserBox);
            NetCenter.Listen("item_fish_exchange", OnMsgUseCard);
            NetCenter.Listen("game_batteryItemUse", OnMsgBatteryItemUse);
            NetCenter.Listen("game_deal_new_battery_level_up", OnMsgNewBatteryLevelUp);
            NetCenter.Listen("game_use_wing_box", OnMsgUseWingBox);
        }

        /// <summary>
        /// Code 0 shows the unlock message and code 2 the already-owned message. Other codes show
        /// nothing.
        /// </summary>
        public void OnMsgBatteryItemUse(object obj) {
            var recv = (MsgBatteryItemUse)obj;
            if(recv.code == 0)
            {
                MessageBox.Inst.Show("恭喜你解锁了此绝版炮台，快去渔场炫耀一番吧！");
            }
            else if(recv.code == 2)
            {
                MessageBox.Inst.Show("您已拥有此绝版炮台，无法再次使用！");
            }
        }


        void OnMsgItemList(object obj)
        {
            var msg = (MsgItemList)obj;
            Bag.inst.SetBagInfo(msg);
        }

        /// <summary>
        /// Syncs the displayed diamond count from Me before passing the result code on.
        /// </summary>
        void OnMsgItemBuy(object obj)
        {
            var msg = (MsgBagItemBuy)obj;
            HandlerPlayerProperty.inst.diamond = Me.HandlerGetDiamond();
            EventCenter.Trigger("bag_item_buy",msg.code);
        }

        /// <summary>
        /// Success needs both the own user id and code 0. Any other reply, including a code 0 reply
        /// for another user, shows the error tip.
        /// </summary>
        void OnMsgUseCard(object obj)
        {
            var msg = (MsgBagCardUse)obj;
            if(msg.userId == Me.userId && msg.code == 0)
            {
                MessageBox.Inst.Show("兑换申请成功发送，话费会在3个工作日内充到您填写的手机号码上，请您耐心等待，谢谢'");
            }
            else
            {
                MessageTip.Inst.Show("兑换出错，如有疑问请联系客服",2);
            }
        }

        public void OnMsgPresent(object obj)
        {
            var recv = (JObject)obj;
            var result = (JObject)recv.GetValue("result");
            var reason = (int)result.GetValue("reason");
        }

        /// <summary>
        /// Reason 0 shows the gained amount formatted into the message; any other reason shows the
        /// failure text.
        /// </summary>
        public void OnMsgCrystalResolve(object msgObj)
        {
            var msg = (MsgCrystalResolve)msgObj;
            if(msg.reason == 0)
            {
                MessageBox.Inst.Show(string.Format("恭喜你，成功分解获得{0}颗原晶石！", msg.spar));
            }
            else
            {
                MessageBox.Inst.Show("水晶不足,分解失败！");
            }
        }
        /// <summary>
        /// Reads result.code from raw JSON. Code 0 reads gain.chip and shows it as one gift of item
        /// 101, which is the id GetItemIdInClient gives to chip. Codes 1 to 3 show their own text
        /// in a box, and other codes do nothing. On success str is set but not shown.
        /// </summary>
        public void OnMsgItemFishRecycle(object msg)
        {
            var recv = (JObject)msg;
            var result = (JObject)recv.GetValue("result");
            var code = (int)result.GetValue("code");
            var gain = 0;
            var str = "";
            switch (code)
            {
                case 0:
                    str = "出售成功!";
                    var gainObj = (JObject)result.GetValue("gain");
                    gain = (int)gainObj.GetValue("chip");
                    MsgGiftItem gainItem = new MsgGiftItem(101,gain);
                    GameReward.Inst.ShowReward(new List<MsgGiftItem> { gainItem });
                    break;
                case 1:
                    str = "道具数量不足";
                    MessageBox.Inst.Show(str);
                    break;
                case 2:
                    str = "道具不存在";
                    MessageBox.Inst.Show(str);
                    break;
                case 3:
                    str = "非回收道具";
                    MessageBox.Inst.Show(str);
                    break;
            }
        }
        /// <summary>
        /// On code 0, refreshes the bag through NetSender.BagInfo before showing success. Any other
        /// code shows the failure text.
        /// </summary>
        void OnSyntheticBomb(object msg) {
            var recv = (JObject)msg;
            var result = (JObject)recv.GetValue("result");
            var code = (int)result.GetValue("code");
            if (code == 0)
            {
                NetSender.BagInfo();
                MessageBox.Inst.Show("合成成功！");
            }
            else
            {
                MessageBox.Inst.Show("合成超级核弹失败！");
            }
        }

        /// <summary>
        /// Acts only on a code 0 reply for game 9999 with the user_laser_box action. Each reward
        /// name becomes a gift item: user:chip is 101, user:diamond is 102, and any other name is
        /// split on ":1" with the second part parsed. For example, "item:13106" gives 3106. The bag
        /// is refreshed after the rewards are shown.
        /// </summary>
        void OnMsgUserLaserBox(object msg)
        {
            var recv = (MsgUserLaserBox)msg;
            if (recv.code == 0 && recv.gameId == 9999 && recv.action == "user_laser_box")
            {
                List<MsgGiftItem> list = new List<MsgGiftItem>();
                for (int i = 0; i < recv.reward.Count; i++)
                {
                    var reward = recv.reward[i];
                    var cnt = reward.count;
                    if (reward.name.Equals("user:chip"))
                    {
                        MsgGiftItem gift = new MsgGiftItem(101, cnt);
                        list.Add(gift);
                    }
                    else if (reward.name.Equals("user:diamond"))
                    {
                        MsgGiftItem gift = new MsgGiftItem(102, cnt);
                        list.Add(gift);
                    }
                    else
                    {
                        // Splitting on the two characters ":1" removes the colon together with the
                        // first digit of the id. A name without that sequence has no second part.
                        MsgGiftItem gift = new MsgGiftItem(int.Parse(reward.name.Split(new string[] { ":1" }, StringSplitOptions.None)[1]), cnt);
                        list.Add(gift);
                    }
                }
                GameReward.Inst.ShowReward(list);
                NetSender.BagInfo();
            }
        }

        /// <summary>
        /// Replies for other users are ignored. Code 0 marks the rare gun as upgraded in
        /// Weapon.rareGunDict, keyed by its id as a string, either adding the entry or overwriting
        /// it with 1. Codes 1 to 4 show messages. For code 1 the gun name is filled for ids 109 and
        /// 110 and left empty otherwise.
        /// </summary>
        void OnMsgNewBatteryLevelUp(object obj)
        {
            var msg = (MsgNewBattreryLevelUp)obj;
            if(msg.userId == Me.userId)
            {
                if(msg.code == 0)
                {
                    MessageBox.Inst.Show("恭喜您成功将炮台升阶，获得超酷的狂暴特效");
                    if(!Weapon.rareGunDict.ContainsKey(msg.rareGunId.ToString()))
                    {
                        Weapon.rareGunDict.Add(msg.rareGunId.ToString(),1);
                    }
                    else
                    {
                        Weapon.rareGunDict[msg.rareGunId.ToString()] = 1;
                    }
                }else if(msg.code == 1)
                {
                    string weaponName = "";
                    if (msg.rareGunId == 109)
                    {
                        weaponName = "守护者";
                    }
                    else if(msg.rareGunId == 110)
                    {
                        weaponName = "大黄蜂";
                    }
                    MessageBox.Inst.Show("需先解锁"+ weaponName + "炮台后，才能使用此道具。");
                }else if(msg.code == 2)
                {
                    MessageBox.Inst.Show("您的炮台已经是最高阶状态，不需要再次升阶");
                }else if(msg.code == 3)
                {
                    MessageBox.Inst.Show("服务器配置错误");
                }else if(msg.code == 4)
                {
                    MessageBox.Inst.Show("升级道具数量不足");
                }
            }
        }
        /// <summary>
        /// Reads result.code from raw JSON. Code 0 shows success, and every other code shows the
        /// already-unlocked message.
        /// </summary>
        private void OnMsgUseWingBox(object obj) {
            var recv = (JObject)obj;
            var result = (JObject)recv.GetValue("result");
            var code = (int)result.GetValue("code");
            if (code == 0)
            {
                MessageBox.Inst.Show("成功使用翅膀礼盒");
            }
            else
            {
                MessageBox.Inst.Show("已经解锁过该道具，多余道具可以出售哦");
            }
        }

        /// <summary>
        /// Most benefit replies go straight to Benefit.inst. gold_info_change is a local event, one
        /// source of which is OnMsgFireBroadcast.
        /// </summary>
        public void InitBenefit()
        {
            NetCenter.Listen("bkrpt", OnMsgBankRupt);
            NetCenter.Listen("fish_benefits_useup", OnMsgBankRuptUseUp);
            NetCenter.Listen("fish_benefits_countdown", OnMsgBankRuptCountDown);
            NetCenter.Listen("fish_benefits_yesterday_send", OnMsgBankRuptYesterday);
            NetCenter.Listen("fish_benefits_get", OnMsgBankRuptGet);
            NetCenter.Listen("fish_benefits_timesLeft", OnMsgBankRuptTimeLeft);
            EventCenter.Listen("gold_info_change", OnEvtGoldChange);
        }

        /// <summary>
        /// Marks bankruptcy and sets gold to 0 only when the seat is the own seat, but raises
        /// bankrupt for every seat.
        /// </summary>
        void OnMsgBankRupt(object msg)
        {
            var recv = (MsgBankRupt)msg;
            var player = Game.players.Get(recv.seatId);
            if(recv.seatId == Game.seatId)
            {
                Benefit.isBankrupt = true;
                Me.SetGold(0);
            }
            EventCenter.Trigger("bankrupt", recv.seatId);
        }

        /// <summary>
        /// The five benefit handlers below each cast their reply and hand it to the matching
        /// Benefit.inst method unchanged.
        /// </summary>
        void OnMsgBankRuptUseUp(object msg)
        {
            var recv = (MsgBenefitsUseUp)msg;
            Benefit.inst.HandleBenefitUseUpMsg(recv);
        }

        void OnMsgBankRuptCountDown(object msg)
        {
            var recv = (MsgBenefitsCountDown)msg;
            Benefit.inst.HandleBenefitCountDownMsg(recv);
        }

        void OnMsgBankRuptYesterday(object msg)
        {
            var recv = (MsgBenefitsYesterday)msg;
            Benefit.inst.HandleBenefitYesterdayMsg(recv);
        }

        void OnMsgBankRuptGet(object msg)
        {
            var recv = (MsgBenefitsGet)msg;
            Benefit.inst.HandleBenefitGetMsg(recv);
        }

        void OnMsgBankRuptTimeLeft(object msg)
        {
            var recv = (MsgBenefitsLeftTime)msg;
            Benefit.inst.HandleBenefitTimesLeftMsg(recv);
        }

        /// <summary>
        /// arr[0] is unboxed as a long, and unboxing throws if it holds a different numeric type.
        /// Benefit is notified only when the change is for the own user and the own gold is above
        /// 0.
        /// </summary>
        private void OnEvtGoldChange(params object[] arr)
        {
            if((long)arr[0]==Me.userId && Me.HandlerGetGold() > 0)
            {
                Benefit.inst.SetGoldInfoChange();
            }
        }

        public void InitCorsair()
        {
            NetCenter.Listen("game_attack_pirate", OnMsgCorsairHuntingAttack);
            NetCenter.Listen("game_get_pirate_mission", OnMsgCorsairGetMap);
            NetCenter.Listen("game_pirate_move", OnMsgCorsairMove);
            NetCenter.Listen("game_notify_pirate_daily_reward", OnMsgCorsairNotifyDailyReward);
            NetCenter.Listen("game_get_pirate_daily_reward", OnMsgCorsairGetDailyReward);
            NetCenter.Listen("game_notify_pirate_info", OnMsgCorsairNotifyItemInfo);
        }

        /// <summary>
        /// Failed attacks are dropped. The stored hit value is doubled when isDouble is set, so
        /// hitValue 50 becomes 100. After the event, one of item 3559 is subtracted locally.
        /// </summary>
        void OnMsgCorsairHuntingAttack(object obj)
        {
            MsgCorsairHuntingAttack msg = (MsgCorsairHuntingAttack)obj;
            if (msg.code != 0)
            {
                return;
            }
            GameCorsairData.inst.attackType = msg.attackType;
            GameCorsairData.inst.isDouble = msg.isDouble;
            GameCorsairData.inst.hitValue = msg.hitValue + (msg.isDouble ? msg.hitValue : 0);
            GameCorsairData.inst.leftBlood = msg.leftBlood;
            GameCorsairData.inst.rewardItems = msg.items;
            EventCenter.Trigger("corsair_hunting_attack");
            HandlerPlayerProperty.inst.SubtractItem(3559, 1);
        }

        /// <summary>
        /// Always copies the map, position, score and gain data. Pirate fields are touched only
        /// when isPirate is set. When the pirate fight is over only isOver is written; otherwise
        /// blood, timing, hit count, type, round and rewards are refreshed too.
        /// </summary>
        void OnMsgCorsairGetMap(object obj)
        {
            MsgCorsairMap msg = (MsgCorsairMap)obj;
            GameCorsairData.inst.level = msg.level;
            GameCorsairData.inst.mission = msg.mission;
            GameCorsairData.inst.pos = msg.pos;
            GameCorsairData.inst.score = msg.score;
            GameCorsairData.inst.map = msg.nodes;
            GameCorsairData.inst.totalGain = msg.totalGain;
            GameCorsairData.inst.levelGains = msg.levelGains;
            GameCorsairData.inst.leftSeconds = msg.leftSeconds;

            if (msg.isPirate)
            {
                if (msg.isOver)
                {
                    GameCorsairData.inst.isOver = msg.isOver;
                }
                else
                {
                    GameCorsairData.inst.isOver = msg.isOver;
                    GameCorsairData.inst.totalBlood = msg.totalBlood;
                    // Remaining blood is the total minus the damage so far; for example, 1000 and
                    // 350 give 650.
                    GameCorsairData.inst.leftBlood = msg.totalBlood - msg.hurt;
                    GameCorsairData.inst.startTs = msg.startTs;
                    GameCorsairData.inst.huntingLeftSeconds = msg.huntingLeftSeconds;
                    GameCorsairData.inst.hitTimes = msg.hitTimes;
                    GameCorsairData.inst.type = msg.type;
                    GameCorsairData.inst.round = msg.round;
                    GameCorsairData.inst.pirateRewardItems = msg.pirateItems;
                }
            }

            EventCenter.Trigger("corsair_update_map");
        }

        /// <summary>
        /// Failed moves are dropped. prePos is saved from pos before pos advances, so both ends of
        /// the move are available to listeners of corsair_move.
        /// </summary>
        void OnMsgCorsairMove(object obj)
        {
            MsgCorsairMove msg = (MsgCorsairMove)obj;
            if (msg.code != 0)
            {
                return;
            }
            GameCorsairData.inst.moveType = msg.moveType;
            GameCorsairData.inst.prePos = GameCorsairData.inst.pos;
            GameCorsairData.inst.nextPos = msg.nextPos;
            GameCorsairData.inst.pos = msg.nextPos;
            GameCorsairData.inst.rewardItems = msg.items;

            // The direction is the server vector turned a quarter turn clockwise: dirX 1, dirY 0
            // gives (0, -1).
            GameCorsairData.inst.dir = new Vector2(msg.dirY, -msg.dirX);
            GameCorsairData.inst.rewardItems = msg.items;

            // On a square with a pirate, the hunt fields are refreshed the same way as in
            // OnMsgCorsairGetMap. Here the hunt time comes from leftSeconds.
            if (msg.isPirate)
            {
                GameCorsairData.inst.totalBlood = msg.totalBlood;
                GameCorsairData.inst.leftBlood = msg.totalBlood - msg.hurt;
                GameCorsairData.inst.startTs = msg.startTs;
                GameCorsairData.inst.huntingLeftSeconds = msg.leftSeconds;
                GameCorsairData.inst.hitTimes = msg.hitTimes;
                GameCorsairData.inst.type = msg.type;
                GameCorsairData.inst.round = msg.round;
                GameCorsairData.inst.isOver = msg.isOver;
                GameCorsairData.inst.pirateRewardItems = msg.pirateItems;
            }

            EventCenter.Trigger("corsair_move");
            // Move type 3 uses no item. Every other move type subtracts one item 3559 locally.
            if(msg.moveType != 3)
            {
                HandlerPlayerProperty.inst.SubtractItem(3559, 1);
            }
        }

        /// <summary>
        /// Stores the daily reward counters and the first item of the list, so the list is expected
        /// to have at least one entry.
        /// </summary>
        void OnMsgCorsairNotifyDailyReward(object obj)
        {
            MsgCorsairNotifyDailyReward msg = (MsgCorsairNotifyDailyReward)obj;
            GameCorsairData.inst.dailyRewardDayUseCount = msg.dayUseCount;
            GameCorsairData.inst.dailyRewardTotalCount = msg.totalCount;
            GameCorsairData.inst.alreadyGet = msg.recvFlag;
            GameCorsairData.inst.dailyRewardLeftSeconds = msg.leftSeconds;

            GameCorsairData.inst.dailyRewardItem = msg.items[0];
            EventCenter.Trigger("corsair_notify_daily_reward");
        }

        /// <summary>
        /// Failed claims are dropped. A success stores the items and marks the daily reward as
        /// taken.
        /// </summary>
        void OnMsgCorsairGetDailyReward(object obj)
        {
            MsgCorsairGetDailyReward msg = (MsgCorsairGetDailyReward)obj;
            if (msg.code != 0)
            {
                return;
            }
            GameCorsairData.inst.rewardItems = msg.items;
            GameCorsairData.inst.alreadyGet = true;
            
            EventCenter.Trigger("corsair_get_daily_reward");
        }

        /// <summary>
        /// Copies the item counters and tip flag. isGetItem follows isGetReward exactly.
        /// </summary>
        void OnMsgCorsairNotifyItemInfo(object obj)
        {
            MsgCorsairNotifyItem msg = (MsgCorsairNotifyItem)obj;
            GameCorsairData.inst.itemCount = msg.itemCount;
            GameCorsairData.inst.fishId = msg.fishId;

            GameCorsairData.inst.isShowTip = msg.isShowTip;

            GameCorsairData.inst.itemTotalCount = msg.itemTotalCount;

            if (msg.isGetReward)
            {
                GameCorsairData.inst.isGetItem = true;
            }
            else
            {
                GameCorsairData.inst.isGetItem = false;
            }

            EventCenter.Trigger("corsair_notify_info");
        }

        /// <summary>
        /// The same two handlers serve both the game and the table_call2 variant of each message.
        /// </summary>
        public void InitDole()
        {
            NetCenter.Listen("game_discount_gift_bkrpt", OnMsgDoleUpdate);
            NetCenter.Listen("game_discount_gift_lottery", OnMsgDoleLottery);

            NetCenter.Listen("table_call2_discount_gift_bkrpt", OnMsgDoleUpdate);
            NetCenter.Listen("table_call2_discount_gift_lottery", OnMsgDoleLottery);
        }

        /// <summary>
        /// Stores the reply, then picks a display path. A pending lottery shows the win popup with
        /// gift1, or gift2 when gift1 is null. Otherwise a positive showType opens the main popup
        /// in the lobby, raises ZHENZHU_SHOW_ROLEMAIN in the game scene, and in any other scene
        /// only records showType if none is recorded yet. dole_update is raised in every case.
        /// </summary>
        void OnMsgDoleUpdate(object obj)
        {
            MsgDoleUpdate msg = (MsgDoleUpdate)obj;
            DoleData.inst.info = msg;
            if (msg.needLottery)
            {
                DoleData.inst.buyGift = DoleData.inst.info.gift1 != null ? DoleData.inst.info.gift1 : DoleData.inst.info.gift2;
                Popup.Show("ui_dole", "dole_win");
            }
            else if (msg.showType > 0)
            {
                if(Global.currentScene == "lobby")
                {
                    Popup.Show("ui_dole", "dole_main");
                }
                else if(Global.currentScene == "game")
                {
                    EventCenter.Trigger("ZHENZHU_SHOW_ROLEMAIN");
                }else if(DoleData.inst.showType == 0)
                {
                    DoleData.inst.showType = msg.showType;
                }
            }
            EventCenter.Trigger("dole_update");
        }

        /// <summary>
        /// Stores the lottery result before raising dole_win.
        /// </summary>
        void OnMsgDoleLottery(object obj)
        {
            DoleData.inst.win = (MsgDoleLottery)obj;
            EventCenter.Trigger("dole_win");
        }


        public void InitFlapFace()
        {
            NetCenter.Listen("game_flap_your_face", OnMsgFlapFaceInfo);
        }

        /// <summary>
        /// Reads result.state and the length of result.notice_list. The init event is raised only
        /// once, while isInitFlap is still set, and the flag is cleared before the trigger.
        /// </summary>
        void OnMsgFlapFaceInfo(object _obj)
        {         
            JObject obj = (JObject)_obj;
            obj = (JObject)obj["result"];

            NoticeFlapData.inst.needFlapFace = (bool)obj["state"];
            
            var list = (JArray)obj["notice_list"];
            NoticeFlapData.inst.noticeCount = list.Count;

            if (NoticeFlapData.inst.isInitFlap)
            {
                NoticeFlapData.inst.isInitFlap = false;                
                EventCenter.Trigger("evt_notice_init");
            }
        }

        /// <summary>
        /// If the audio_fmod bundle is not loaded yet, it is synced first and audio is initialised
        /// in the completion callback; otherwise audio is initialised at once. InitVolume and the
        /// stop listener run straight away in both cases, so in the sync case they run before
        /// Audio.InitAudio.
        /// </summary>
        public void InitFmod()
        {           
            var fmodAB = Asset.LoadBundle("audio_fmod");
            if (fmodAB == null)
            {
                Res.SyncAssetBundle((float progress) => { }, (bool success) =>
                {
                    fmodAB = Asset.LoadBundle("audio_fmod");
                    Audio.InitAudio(fmodAB);
                }, "audio_fmod");
            }
            else
            {
                Audio.InitAudio(fmodAB);
            }

            InitVolume();
            EventCenter.Listen("FMOD_STOP_ALLEFFECT", OnStopAllEffect);
        }

        /// <summary>
        /// Saved volumes default to 1 when no preference is stored.
        /// </summary>
        private void InitVolume()
        {
            var music = PlayerPrefs.GetFloat("music_volume", 1f);
            var effect = PlayerPrefs.GetFloat("effect_volume", 1f);
            Audio.SetMusicVolume(music);
            Audio.SetEffectVolume(effect);
        }

        private void OnStopAllEffect(params object[] arr)
        {
            Audio.StopEffect();
        }

        /// <summary>
        /// Table and game flow listeners. The five dragon king handlers and the two chat handlers
        /// are registered here as well.
        /// </summary>
        public void InitGame()
        {
            NetCenter.Listen("quick_start", OnMsgQuickStart);
            NetCenter.Listen("table_info", OnMsgTableInfo);
            NetCenter.Listen("game_fish_sync", OnMsgFishSync);
            NetCenter.Listen("sit", OnMsgPlayerEnter);
            NetCenter.Listen("leave", OnMsgPlayerLeave);
            NetCenter.Listen("lvup", OnMsgLevelUp);
            NetCenter.Listen("gup", OnMsgWeaponUpgrade);
            NetCenter.Listen("lottery_task", OnMsgLotteryTask);
            NetCenter.Listen("dragonKing_bossStart", OnMsgDragonKingBossStart);
            NetCenter.Listen("dragonKing_ballSkillEffect", OnMsgDragonKingSkillEffect);
            NetCenter.Listen("dragonKing_dizzy", OnMsgDragonKingBossDizzy);
            NetCenter.Listen("dragonKing_dizzyRecover", OnMsgDragonKingDizzyRecover);
            NetCenter.Listen("dragonKing_bossEnd", OnMsgDragonKingBossEnd);

            NetCenter.Listen("table_chat", OnMsgReceiveEmoji);
            NetCenter.Listen("table_smile", OnMsgReceiveInteractive);
        }

        /// <summary>
        /// Only failure is handled: a nonzero reason releases the game and returns to the lobby
        /// scene.
        /// </summary>
        void OnMsgQuickStart(object obj)
        {
            var msg = (MsgQuickStart)obj;
            if (msg.reason != 0)
            {
                Game.Release();
                SceneLoading.LoadScene("lobby", "lobby");
                return;
            }
        }

        /// <summary>
        /// The order matters for anyone reading the shared state. The server clock is set first,
        /// Game.Init builds the table from the reply, pending property events are cleared, and only
        /// then is table_info raised.
        /// </summary>
        void OnMsgTableInfo(object obj)
        {
            var msg = (MsgTableInfo)obj;
            Utils.SetServerTime(msg.nowServerTime,msg.tStartTime);
            Game.Init(msg);
            HandlerPlayerProperty.inst.ClearEvtList();
            EventCenter.Trigger("table_info");
        }

        /// <summary>
        /// Compares the local server clock, converted from milliseconds to seconds, with the
        /// reply's nowServerTime. Only a drift above 5 seconds resyncs. For example, local 1000.0
        /// against server 1006 gives 6, which reports the drift and resyncs the clock, the fish
        /// data and the fish views; a drift of 4 is ignored.
        /// </summary>
        void OnMsgFishSync(object obj)
        {
            var msg = (MsgFishSync)obj;
            float diff = Mathf.Abs((float)(Utils.GetServerNowTime() * 0.001 - msg.nowServerTime));
            if (diff > 5f)
            {
                Debug.LogWarningFormat("Sync Time Diff:{0}", diff);
                BI.Inst.ReportBi(120201, new object[]{"diff",diff.ToString()});
                Utils.SetServerTime(msg.nowServerTime);
                Game.fishManager.SyncFish(msg);
                GameView.inst.SyncFish(msg);
            }
        }

        /// <summary>
        /// The player entry is built from the sit reply first, then passed with the event.
        /// </summary>
        void OnMsgPlayerEnter(object obj)
        {
            var msg = (MsgSit)obj;
            var info = Game.players.PlayerEnter(msg);
            EventCenter.Trigger("player_enter", info);
        }

        /// <summary>
        /// Ignored outside a game. A forced leave of the own user stops all effects, releases the
        /// game and loads the lobby. In every other case BulletDie is called for the seat with 0,
        /// the player is removed when the list exists, and player_leave is raised.
        /// </summary>
        void OnMsgPlayerLeave(object obj)
        {
            if (!Game.playing) return;
            MsgLeave msg = (MsgLeave)obj;
            if (msg.userId == Me.userId)
            {
                if (msg.isForce)
                {
                    EventCenter.Trigger("FMOD_STOP_ALLEFFECT");
                    Game.Release();
                    SceneLoading.LoadScene("lobby", "lobby");
                    return;
                }
            }
            GameView.inst.BulletDie(msg.seatId, 0);
            if (Game.players != null) Game.players.PlayerLeave(msg);
            EventCenter.Trigger("player_leave", msg.userId, msg.seatId);
        }

        /// <summary>
        /// For the own user, updates Me.level and raises lvup_old with the gains. For other users,
        /// only the level of their player entry is updated, and only when it is found.
        /// </summary>
        void OnMsgLevelUp(object obj)
        {
            var msg = (MsgLevelUp)obj;
            if (msg.userId == Me.userId)
            {
                Me.level = msg.uLv;
                EventCenter.Trigger("lvup_old", msg.uLv, msg.gain.chip, msg.gain.dmd, msg.gain.items);
            }
            else
            {
                if (Game.players != null)
                {
                    var player = Game.players.Get(msg.userId);
                    if (player != null) player.level = msg.uLv;
                }
            }
        }
        /// <summary>
        /// Failed upgrades and unknown seats are dropped. For the own player, sets the weapon id,
        /// subtracts the diamond cost and adds the chip gain; weapon id 2136 also turns on the
        /// forge guide. Max and current weapon change for every player, then both events fire, the
        /// second carrying the new multiple.
        /// </summary>
        void OnMsgWeaponUpgrade(object msg)
        {
            var notify = (MsgWeaponUpgrade)msg;
            if (notify.reason != 0) return;
            int seatId = notify.seatId;
            PlayerInfo pl = Game.players.Get(seatId);
            if (pl == null) return;
            if (pl.userId == Me.userId)
            {
                Me.weaponId = notify.gLv;
                HandlerPlayerProperty.inst.SubtractDiamond(notify.consume.dmd);
                HandlerPlayerProperty.inst.AddGold(notify.gain.chip);
                
                if (Me.weaponId == 2136){
                    Weapon.inst.isShowForgeGuide = true;
                }
            }

            pl.maxWeapon.Change(notify.gLv);
            pl.curWeapon.Change(notify.gLv);
            EventCenter.Trigger("weapon_upgrade", seatId, notify.gLv, notify.gain.chip);
            EventCenter.Trigger("multiple_changed", seatId, pl.curWeapon.multiple, false);

            // An own player still on cannon 1 whose max weapon is 2114 is switched to cannon 2
            // locally, and the change is sent.
            if(pl.cannonId == 1 && pl.maxWeapon.weaponId == 2114 && pl.userId == Me.userId)
            {
                pl.cannonId = 2;
                NetSender.ChangeWeapon(2);
            }
        }

        /// <summary>
        /// Only reason 0 is handled. The own user's result gets the full reward; other users'
        /// results get a tip with level and prize.
        /// </summary>
        void OnMsgLotteryTask(object obj)
        {
            var msg = (MsgLotteryTask)obj;
            if (msg.reason == 0)
            {
                if (msg.userId == Me.userId)
                {
                    EventCenter.Trigger("lottery_result", msg.seatId, msg.reward, msg.userId);
                }
                else
                {
                    EventCenter.Trigger("evt_lottery_tip", msg.seatId, msg.reward.level, msg.reward.prize);
                }
            }
        }

       

        void OnMsgDragonKingBossStart(object obj)
        {
        }

        void OnMsgDragonKingSkillEffect(object obj)
        {
            var msg = (MsgDragonKingBall)obj;
        }

        void OnMsgDragonKingBossDizzy(object obj)
        {
        }

        void OnMsgDragonKingDizzyRecover(object obj)
        {
        }

        void OnMsgDragonKingBossEnd(object obj)
        {
            var msg = (MsgDragonKingEnd)obj;
        }

        void OnMsgReceiveEmoji(object obj)
        {
            var msg = (MsgTableChat)obj;
            EventCenter.Trigger("table_chat", msg.seatId, msg.msg);
        }

        /// <summary>
        /// A nonzero code shows the configured text as a skill tip. Otherwise the smile is shown
        /// and, for the sender's own seat, its cost is taken locally: ids above 11302 cost 12000
        /// and others cost 3000. For example, 11303 costs 12000 and 11302 costs 3000.
        /// </summary>
        void OnMsgReceiveInteractive(object obj)
        {
            var msg = (MsgTableSmile)obj;
            if (msg.code != 0)
            {
                MessageTip2.Inst.Show(Config.Str(msg.str), MessageTip2.MessageTypes.skill);

                return;
            }
            EventCenter.Trigger("table_smile", msg.seatId, msg.toSeatId, msg.smileId);
            // 后续处理金币变化
            int chip;
            if (msg.smileId > 11302)
            {
                chip = 12000;
            }
            else
            {
                chip = 3000;
            }
            if (msg.seatId == Game.seatId)
            {
                HandlerPlayerProperty.inst.SubtractGold(chip);
            }
        }

        /// <summary>
        /// Latest god of wealth value, type and maximum, written by OnMsgFortuneBoss.
        /// godOfWealthLevel is declared at the end of the class.
        /// </summary>
        public int godOfWealthValue;
        public int godOfWealthType;
        public int maxValue;

        public void InitGodOfWealth()
        {

            NetCenter.Listen("fortune_boss_update", OnMsgFortuneBoss);
        }

        /// <summary>
        /// Stores the four values, then raises god_of_wealth_up with level, value and maximum in
        /// that order.
        /// </summary>
        private void OnMsgFortuneBoss(object obj)
        {
            MsgFortuneBoss msgFortuneBoss = (MsgFortuneBoss)obj;
            godOfWealthValue = msgFortuneBoss.value;
            godOfWealthType = msgFortuneBoss.type;
            godOfWealthLevel = msgFortuneBoss.level;
            maxValue = msgFortuneBoss.maxValue;
            EventCenter.Trigger("god_of_wealth_up",godOfWealthLevel, godOfWealthValue, maxValue);
        }

        public void InitGoldenPig()
        {
            NetCenter.Listen("goldenPigInfo", OnMsgGoldenPigInfo);
            NetCenter.Listen("game_gold_pig_start", OnMsgGameGoldPigStart);
            NetCenter.Listen("game_gold_pig_end", OnMsgGameGoldPigEnd);
            NetCenter.Listen("game_co_lottery_pool", OnMsgGoldPigLotteryPool);
            NetCenter.Listen("game_golden_pig_kill_reward", OnMsgGameGoldPigKillReward);
            NetCenter.Listen("game_get_golden_pig_lottery_record", OnMsgGoldenPigRecord);
        }

        /// <summary>
        /// The golden pig replies delegate to GoldenPig.inst, and most of them then raise a view
        /// event.
        /// </summary>
        private void OnMsgGoldenPigInfo(object obj)
        {
            var msg = (MsgPigBossInfo)obj;
            GoldenPig.inst.OnGoldPigInfo(msg);
        }

        private void OnMsgGameGoldPigStart(object obj)
        {
            var msg = (MsgPigBossStart)obj;
            GoldenPig.inst.OnGoldPigStart(msg);
            EventCenter.Trigger("game_pig_ready");
        }

        private void OnMsgGameGoldPigEnd(object obj)
        {
            GoldenPig.inst.OnGoldPigEnd();
            EventCenter.Trigger("pig_hide_title");
        }

        private void OnMsgGoldPigLotteryPool(object obj)
        {
            var msg = (MsgGameCoLotteryPool)obj;
            GoldenPig.inst.OnGoldPigLotteryPool(msg);
            EventCenter.Trigger("pig_lottery_pool");
        }

        /// <summary>
        /// Failed kill rewards are dropped. For the own seat, the chip reward is registered as a
        /// property event on item 101 and its id is kept in goldPigEvtId; for other seats the id is
        /// reset to 0.
        /// </summary>
        private void OnMsgGameGoldPigKillReward(object obj)
        {
            var msg = (MsgPigBossKillReward)obj;
            if (msg.code != 0)
            {
                return;
            }
            GoldenPig.inst.OnGoldPigSlot(msg);
            EventCenter.Trigger("pig_hide_title");
            if (msg.seatId == Game.seatId)
            {
                GoldenPig.inst.goldPigEvtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(20, msg.rewardChip, 101);
            }else
            {
                GoldenPig.inst.goldPigEvtId = 0;
            }
        }

        private void OnMsgGoldenPigRecord(object obj)
        {
            MsgAuPigBossUpdate msg = (MsgAuPigBossUpdate)obj;
            EventCenter.Trigger("golden_pig_record", msg);
        }

        public void InitGrowthGift()
        {
            NetCenter.Listen("growth_gift_info", OnMsgGrowthGiftInfo);
            NetCenter.Listen("growth_gift_buy", OnMsgGrowthGiftBuy);
            NetCenter.Listen("growth_gift_get", OnMsgGrowthGiftGet);
        }

        private void OnMsgGrowthGiftInfo(object obj)
        {
            var msg = (MsgGrowthGiftInfo)obj;
            GrowthGiftData.inst.packages = msg.packages;
            GrowthGiftData.inst.finished = msg.finished;
            EventCenter.Trigger("growth_gift_info");
        }

        /// <summary>
        /// On success, requests the growth gift info again so OnMsgGrowthGiftInfo refreshes the
        /// data.
        /// </summary>
        private void OnMsgGrowthGiftBuy(object obj)
        {
            var msg = (MsgGrowthGiftInfoBuy)obj;
            if (msg.code == 0)
            {
                NetSender.SendFishMsg("growth_gift", "info");
            }
        }

        /// <summary>
        /// On success, shows the items and then requests the info again to refresh the claimed
        /// state.
        /// </summary>
        private void OnMsgGrowthGiftGet(object obj)
        {
            var msg = (MsgGrowthGiftInfoGet)obj;
            if (msg.code == 0)
            {
                GameReward.Inst.ShowReward(msg.items);
                NetSender.SendFishMsg("growth_gift", "info");
            }
        }

        // 炮台特权
        public void InitWeaponPrivilege()
        {
            NetCenter.Listen("game_weapon_privilege", OnMsgWeaponPrivilege);
        }

        /// <summary>
        /// Passes the whole privilege reply to listeners.
        /// </summary>
        private void OnMsgWeaponPrivilege(object obj)
        {
            var msg = (MsgWeaponPrivilege)obj;
            EventCenter.Trigger("weapon_privilege", msg);
        }

        /// <summary>
        /// Every LED message goes to OnMsgLedData, and game_data fills the scope table that it
        /// filters by.
        /// </summary>
        public void InitLed()
        {
            NetCenter.Listen("game_data", OnMsgGameData);
            NetCenter.Listen("led_prepareGrabEvlp", OnMsgLedData);
            NetCenter.Listen("led_grabingEvlp", OnMsgLedData);
            NetCenter.Listen("led_killboss", OnMsgLedData);
            NetCenter.Listen("led_severRestart", OnMsgLedData);
            NetCenter.Listen("led_killPhonefareBoss", OnMsgLedData);
            NetCenter.Listen("led_phonefareBossStart", OnMsgLedData);
            NetCenter.Listen("led_cmTbMatchAdvNotice", OnMsgLedData);
            NetCenter.Listen("led_shuihuReward", OnMsgLedData);
            NetCenter.Listen("led_chineseNewYear", OnMsgLedData);
            NetCenter.Listen("led_zhounianLed", OnMsgLedData);
            NetCenter.Listen("led_smallNianComing", OnMsgLedData);
            NetCenter.Listen("led_fortune_king_led", OnMsgLedData);
            NetCenter.Listen("led", OnMsgLedData);
        }

        /// <summary>
        /// Scopes an LED message must match. It is filled by OnMsgGameData and checked by
        /// OnMsgLedData.
        /// </summary>
        Dictionary<string,string> gameType = new Dictionary<string, string>();
        /// <summary>
        /// The first game_data reply adds scope hall28 and scope2 hall, and later replies leave
        /// them as they are. The message itself is not read.
        /// </summary>
        void OnMsgGameData(object obj)
        {
            MsgGameData msg = (MsgGameData)obj;
            if (!gameType.ContainsKey("scope"))
            {
                gameType.Add("scope", "hall28");
            }

            if (!gameType.ContainsKey("scope2"))
            {
                gameType.Add("scope2", "hall");
            }
        }

        /// <summary>
        /// Drops every LED message until both scopes are set, and drops any message whose scope
        /// matches neither of them. The action then picks a config text or template, and the
        /// finished text is raised as red_led.
        /// </summary>
        void OnMsgLedData(object msg)
        {
            MsgLedData recv = (MsgLedData)msg;
            if (!gameType.ContainsKey("scope") || !gameType.ContainsKey("scope2"))
            {
                return;
            }
            if (gameType["scope"] != recv.scope && gameType["scope2"] != recv.scope) {
                return;
            }

            string action = recv.action;
            switch (action)
            {
                case "prepareGrabEvlp":
                    {
                        var str = Config.Str("string_led4");
                        EventCenter.Trigger("red_led", str);
                    }
                    break;
                case "grabingEvlp":
                    {
                        var str = Config.Str("string_led5");
                        EventCenter.Trigger("red_led", str);
                    }
                    break;
                // Builds the kill boss text from a template in which each $$ becomes a split
                // point: split[0], user, split[1], fish name, split[2], rewards, split[3], then a
                // random ending. The template therefore needs at least three $$ marks, and
                // string_led1_1 needs at least five endings separated by |.
                case "killboss":
                    {
                        var str = Config.Str("string_led1");
                        var arr = Config.Str("string_led1_1").Split('|');
                        // Random.Range with ints excludes the upper bound, so the index is 0 to 4.
                        var endIndex = UnityEngine.Random.Range(0, 5);
                        var end_str = arr[endIndex];
                        // If gain, name or fishId is missing, the whole message is dropped.
                        if (!recv.param_s.ContainsKey("gain") || !recv.param_s.ContainsKey("name") ||
                            !recv.param_s.ContainsKey("fishId"))
                        {
                            return;
                        }
                        var userName = (string)recv.param_s["name"];
                        var fishName = Config.Str(Config.GetFish((int)recv.param_s["fishId"]).fishName);
                        var split = str.Replace("$$", "|").Split('|');
                        var reward = "";

                        foreach (Newtonsoft.Json.Linq.JProperty r in recv.param_s["gain"])
                        {
                            // action is reused for the reward key, which is safe because the outer
                            // switch has already been decided.
                            action = r.Name;
                            // Each known key appends its amount and a label followed by ", ".
                            // Unknown keys add nothing.
                            switch (action)
                            {
                                case "chip":
                                    reward += (string)r.Value + "\u91d1\u5e01, ";
                                    break;
                                case "dmd":
                                    reward += (string)r.Value + "\u94bb\u77f3, ";
                                    break;
                                case "item:13106":
                                    reward += (string)r.Value + "\\u7graΩ\u76be\u7077I, ";
                                    break;
                                case "item:13107":
                                    reward += (string)r.Value + "\\u7graΩ\u76be\u7077II, ";
                                    break;
                                case "item:13108":
                                    reward += (string)r.Value + "\\u7graΩ\u76be\u7077III, ";
                                    break;
                                case "item:13109":
                                    reward += (string)r.Value + "\\u7graΩ\u76be\u7077IV, ";
                                    break;
                                case "item:3553":
                                    reward += (string)r.Value + "\\u7graΩ\u76be\u7077V, ";
                                    break;
                            }
                        }
                        // Removes the trailing ", " from the reward list, when a reward key matched.
                        reward = reward.Length < 2 ? reward : reward.Substring(0, reward.Length - 2);
                        var ledText = split[0] + userName + split[1] + fishName + split[2] + reward + split[3] + end_str;
                        EventCenter.Trigger("red_led", ledText);
                    }
                    break;
                case "severRestart":
                    {
                        // Needs both startTime and takeMinutes. The template has two $$ marks, and
                        // the two values go between its three parts.
                        if (!recv.param_s.ContainsKey("startTime") || !recv.param_s.ContainsKey("takeMinutes"))
                        {
                            return;
                        }
                        var str = Config.Str("string_led8");
                        str = str.Replace("$$", "|");
                        var split = str.Split('|');
                        str = split[0] + (string)recv.param_s["startTime"] + split[1] +
                                (string)recv.param_s["takeMinutes"] + split[2];
                        EventCenter.Trigger("red_led", str);
                    }
                    break;
                case "phonefareBossStart":
                    {
                        var str = Config.Str("string_led11");
                        EventCenter.Trigger("red_led", str);
                    }
                    break;
                case "shuihuReward":
                    {
                        // Shown only when both text_shuihu and ts are non-empty.
                        if (recv.text_shuihu != "" && recv.ts != "")
                        {
                            EventCenter.Trigger("red_led", recv.text_shuihu);
                        }
                    }
                    break;
                case "chineseNewYear":
                    {
                        if (!recv.param_s.ContainsKey("name"))
                        {
                            return;
                        }
                        // The template has one $$ mark, and the name goes between the two parts.
                        var split = Config.Str("string_led15").Replace("$$", "|").Split('|');
                        var ledText = split[0] + (string)recv.param_s["name"] + split[1];
                        EventCenter.Trigger("red_led", ledText);
                    }
                    break;
                case "smallNianComing":
                    {
                        // Needs both name and roomName. The template has two $$ marks: the name
                        // goes first, then the room name.
                        if (!recv.param_s.ContainsKey("name") || !recv.param_s.ContainsKey("roomName"))
                        {
                            return;
                        }
                        var str = Config.Str("string_led14");
                        var split = str.Replace("$$", "|").Split('|');
                        str = split[0] + (string)recv.param_s["name"] + split[1] + (string)recv.param_s["roomName"] + split[2];
                        EventCenter.Trigger("red_led", str);
                    }
                    break;
                case "fortune_king_led":
                    {
                        // The text is built from a fixed string, with userName and chip read
                        // without a presence check.
                        var str = "恭喜" + (string)recv.param_s["userName"] + "参与财神金币行动 互动 赢得 " + (string)recv.param_s["chip"] + " 金币！";
                        EventCenter.Trigger("red_led", str);
                    }
                    break;
                case "led":
                    {
                        // An empty text list drops the message. For game 38 every text entry is
                        // joined into one LED; for any other game each entry is raised as its own
                        // LED. Entries without a text key are skipped in both cases.
                        if (recv.text.Count < 1) return;
                        var str = "";
                        if (recv.gameId == 38)
                        {
                            for (int i = 0; i < recv.text.Count; i++)
                            {
                                if (recv.text[i].ContainsKey("text"))
                                {
                                    str += recv.text[i]["text"];
                                }
                            }
                            EventCenter.Trigger("red_led", str);
                        }
                        else
                        {
                            for (int i = 0; i < recv.text.Count; i++)
                            {
                                if (recv.text[i].ContainsKey("text"))
                                {
                                    EventCenter.Trigger("red_led", recv.text[i]["text"]);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Lobby listeners for profile changes, mail, weapons and wings, sign-in, notices, configs
        /// and small rewards.
        /// </summary>
        private void InitLobby()
        {
            NetCenter.Listen("user_setSex", OnMsgSetSex);
            NetCenter.Listen("user_setName", OnMsgSetName);
            NetCenter.Listen("user_setPurl", OnMsgSetPurl);
            NetCenter.Listen("user_freeSetName", OnMsgSetFreeName);
            NetCenter.Listen("message_list", OnMsgMailMessage);
            NetCenter.Listen("message_read", OnMsgMailMessageRead);
            NetCenter.Listen("message_receive", OnMsgMailMessageReceive);
            NetCenter.Listen("wpForge", OnMsgWeaponForge);
            NetCenter.Listen("game_activeGunCrg", OnMsgActiveGun);
            NetCenter.Listen("game_chgGunCrg", OnMsgChangeWeapon);
            NetCenter.Listen("chgGunCrg", OnMsgChangeWeaponGame);
            NetCenter.Listen("game_update_wing_info", OnMsgGameWingData);
            NetCenter.Listen("game_dressWing", OnMsgWingDress);
            NetCenter.Listen("game_verifyUserId", OnMsgVerifyId);
            NetCenter.Listen("month_checkin_fish_update_new", OnMsgSigninUpdate);
            NetCenter.Listen("month_checkin_fish_checkin_new", OnMsgSigninCheckIn);

            NetCenter.Listen("module_tip_update", OnMsgGameNotify);
            NetCenter.Listen("module_tip_report", OnMsgGameNotifyReport);
            NetCenter.Listen("room_list", OnMsgGameRoomList);
            NetCenter.Listen("game_get_game_config", OnMsgGameConfig);
            NetCenter.Listen("vip_addChipTo", OnMsgVipAddChipTo);
            NetCenter.Listen("game_member_daily_reward", OnMonthMemReward);
            NetCenter.Listen("user_fishExCode", OnCodeViewReward);
            NetCenter.Listen("menu_list", OnMsgMenuList);
            NetCenter.Listen("game_certificationReward", OnMsgCertificationReward);
            NetCenter.Listen("game_bindPhoneReward", OnMsgBindPhoneReward);
            NetCenter.Listen("new_activity_update", OnMsgNewActivity);
            NetCenter.Listen("game_get_pinball_info", OnMsgPinBallInfo);
            NetCenter.Listen("game_get_pinball_path", OnMsgPinBallReward);
            NetCenter.Listen("get_share_info_get", OnMsgGetShareInfo);
            NetCenter.Listen("get_share_info_share_complete_reward", OnMsgGetShareReward);
        }

        /// <summary>
        /// Only success is applied, and failures raise nothing.
        /// </summary>
        void OnMsgSetSex(object obj)
        {
            var msg = (MsgUserSex)obj;
            if (msg.code == 0)
            {
                Me.sex = msg.sex;
                EventCenter.Trigger("user_chg_sex", msg.code, msg.sex);
            }

        }

        /// <summary>
        /// Success updates Me.name and raises the change with the free flag. Codes 1 to 4 show
        /// messages, and any other code shows nothing.
        /// </summary>
        void OnMsgSetName(object obj)
        {
            MsgUserSetName msg = (MsgUserSetName)obj;
            if (msg.code == 0)
            {
                Me.name = msg.name;
                EventCenter.Trigger("user_chg_name", msg.code, msg.name, msg.isFree);
            }
            else
            {
                switch (msg.code)
                {
                    case 1:
                        MessageBox.Inst.Show("用户名不能为空");
                        break;
                    case 2:
                        MessageBox.Inst.Show("用户名违规");
                        break;
                    case 3:
                        MessageBox.Inst.Show("钻石不足");
                        break;
                    case 4:
                        MessageBox.Inst.Show("用户名不能与之前相同");
                        break;
                }
               
            }
        }

        void OnMsgSetPurl(object obj)
        {
            MsgUserSetPurl msg = (MsgUserSetPurl)obj;
            if (msg.code == 0)
            {
                Me.headUrl = msg.purl;
                EventCenter.Trigger("user_chg_purl");
            }
        }

        /// <summary>
        /// Forwards only the result code of the free rename.
        /// </summary>
        void OnMsgSetFreeName(object obj)
        {
            MsgUserFreeSetName msg = (MsgUserFreeSetName)obj;
            EventCenter.Trigger("user_free_chg_name", msg.code);
        }

        /// <summary>
        /// The mail list reply and the read reply both replace the mail data through SetMailData.
        /// </summary>
        void OnMsgMailMessage(object msg)
        {
            MsgMail serverMsg = (MsgMail)msg;
            Mail.inst.SetMailData(serverMsg);
        }

        void OnMsgMailMessageRead(object msg)
        {
            MsgMail serverMsg = (MsgMail)msg;
            Mail.inst.SetMailData(serverMsg);
        }
  
        /// <summary>
        /// Shows the attached rewards and then asks for the mail list again.
        /// </summary>
        void OnMsgMailMessageReceive(object msg)
        {
            MsgMailReceive serverMsg = (MsgMailReceive)msg;
            GameReward.Inst.ShowReward(serverMsg.msgGiftItems);
            NetSender.RequestMailInfo();
        }

        /// <summary>
        /// Inside a room (roomId above 0), a successful forge updates Me.weaponId and the own max
        /// weapon. weapon_forge is raised in every case with the full reply.
        /// </summary>
        void OnMsgWeaponForge(object msg)
        {
            var notify = (MsgWeaponForge)msg;
            
            if (Game.roomId > 0)
            {
                PlayerInfo self = Game.players.Get(Game.seatId);
                if (self != null && notify.reason == 0)
                {
                    Me.weaponId = notify.level;
                    self.maxWeapon.Change(notify.level);
                }

            }
            EventCenter.Trigger("weapon_forge", notify);
        }

        /// <summary>
        /// Acts only for game 28 and the own user. Stores the current gun and the unlocked list,
        /// then builds ShowGunList with unlocked guns first. For example, config [1, 2, 3, 4] with
        /// unlocked [3, 1] becomes [2, 4] after removal and [3, 1, 2, 4] after insertion. Remove
        /// and InsertRange operate on the list read from GameConfig.inst.gunConfig.
        /// </summary>
        void OnMsgActiveGun(object msg)
        {
            var recv = (MsgActiveGun)msg;
            if (recv.gameId == 28 && recv.userId == Me.userId)
            {
                Weapon.inst.gunCrgId = recv.crgId;
                Weapon.inst._unLockList = recv.activeGuns;
                List<int> gunlist = GameConfig.inst.gunConfig;
                for (int i = 0; i < Weapon.inst._unLockList.Count; i++)
                {
                    gunlist.Remove(Weapon.inst._unLockList[i]);
                }
                gunlist.InsertRange(0, Weapon.inst._unLockList);
                Weapon.ShowGunList = gunlist;

                // Opens the gun view only after ShowGunList is set, and calls ShowView only when a
                // view is returned.
                Equipment equipment = Popup.Show<Equipment>("ui_lobby", "gun");
                if (equipment != null)
                {
                    equipment.ShowView();
                }
            }
        }

        /// <summary>
        /// Lobby variant. A success for the own user updates the gun and raises the view event; a
        /// success for another user is ignored; a failure shows a message.
        /// </summary>
        void OnMsgChangeWeapon(object msg)
        {
            var recv = (MsgChangeGun)msg;
            if(recv.reason == 0)
            {
                if(recv.userId == Me.userId)
                {
                    Weapon.inst.gunCrgId = recv.crgId;
                    EventCenter.Trigger("weapon_changed_view", recv.userId, recv.crgId);
                }
            }
            else
            {
                MessageBox.Inst.Show("换炮失败");
            }
        }

        /// <summary>
        /// In-game variant. Updates the seat's cannon and raises weapon_changed, and the own user
        /// also gets the view event. Without Game.players nothing happens on success.
        /// </summary>
        void OnMsgChangeWeaponGame(object msg)
        {
            var recv = (MsgChangeGun)msg;
            if (recv.reason == 0)
            {
                if (Game.players != null)
                {
                    var player = Game.players.Get(recv.seatId);
                    if (player != null) {
                        player.cannonId = recv.crgId;
                        EventCenter.Trigger("weapon_changed",recv.seatId,recv.crgId);
                    }
                    if (recv.userId == Me.userId)
                    {
                        Weapon.inst.gunCrgId = recv.crgId;
                        EventCenter.Trigger("weapon_changed_view", recv.userId, recv.crgId);
                    }
                }
            }
            else
            {
                MessageBox.Inst.Show("换炮失败");
            }
        }
        /// <summary>
        /// Only code 0 refreshes the wing list.
        /// </summary>
        public void OnMsgGameWingData(object msgObj) {
            MsgUserWingInfo recv = (MsgUserWingInfo)msgObj;
            if(recv.code == 0) {
                Wing.inst.InitWingsInfo(recv.wingsInfo);
            }
        }

        public void OnMsgWingDress(object msgObj) {
            MsgWingDress recv = (MsgWingDress)msgObj;
            Wing.inst.SetWingDress(recv);
        }

        /// <summary>
        /// Reads reason, name and id from raw JSON and raises verify_call_back with the same
        /// arguments whatever the reason.
        /// </summary>
        public void OnMsgVerifyId(object obj)
        {
            var recv = (JObject)obj;
            var result = (JObject)recv.GetValue("result");
            int reason = (int)result.GetValue("reason");
            string verifyUserName = (string)result.GetValue("verifyUserName");
            int verifyUserId = (int)result.GetValue("verifyUserId");
            if (reason == 0)
            {
                //成功
                EventCenter.Trigger("verify_call_back", reason, verifyUserId, verifyUserName);
            }
            else
            {
                //失败
                EventCenter.Trigger("verify_call_back", reason, verifyUserId, verifyUserName);
            }
        }
        public void OnMsgGameDress(object msgObj) {
            MsgWingDress recv = (MsgWingDress)msgObj;
            Wing.inst.SetWingDress(recv);
        }

        void OnMsgSigninUpdate(object msg)
        {
            MsgSiginUpdate serverMsg = (MsgSiginUpdate)msg;
            Sign.inst.SetSignData(serverMsg);
        }

        /// <summary>
        /// Only code 0 applies the check-in.
        /// </summary>
        void OnMsgSigninCheckIn(object obj)
        {
            MsgSigninCheckin msg = (MsgSigninCheckin)obj;
            if(msg.code == 0)
                Sign.inst.SetCheckInData(msg);
        }

        void OnMsgGameNotify(object obj)
        {
            MsgGameNotify msg = (MsgGameNotify)obj;
            GameNotify.Inst.OnMsgGameNotify(msg);
        }

        void OnMsgGameNotifyReport(object obj)
        {
            MsgGameNotifyReport msg = (MsgGameNotifyReport)obj;
            GameNotify.Inst.OnMsgGameNotifyReport(msg);
        }

        /// <summary>
        /// Runs after login. Reports, stores the room list, requests four game configs whose
        /// replies OnMsgGameConfig sorts by configType, then posts login_finish.
        /// </summary>
        void OnMsgGameRoomList(object obj)
        {
            BI.Inst.ReportBi(120043);
            MsgRoomList serverMsg = (MsgRoomList)obj;
            RoomList.inst.Init(serverMsg);
            NetSender.GetGameConfig("vip_desc");
            NetSender.GetGameConfig("display_gun_crg");
            NetSender.GetGameConfig("display_wing");
            NetSender.GetGameConfig("big_nian");
            EventCenter.Post("login_finish");
        }

        /// <summary>
        /// Each config type goes to its own setter, and unknown types are ignored.
        /// </summary>
        void OnMsgGameConfig(object obj)
        {
            MsgGameConfig msg = (MsgGameConfig)obj;
            switch (msg.configType)
            {
                case "vip_desc":
                    GameConfig.inst.SetGameVipConfig(msg.configs);
                    break;
                case "display_gun_crg":
                    GameConfig.inst.SetGameGunConfig(msg.guns);
                    break;
                case "display_wing":
                    GameConfig.inst.SetGameWingConfig(msg.wings);
                    break;
                case "big_nian":
                    NianMonster.inst.InitNianRewards(msg.nianRewards);
                    break;
            }
        }

        /// <summary>
        /// Builds the VIP top-up message. The artifact part is included only when artifactToNum is
        /// above 0. The text is stored for LobbyPopNotice rather than shown here.
        /// </summary>
        public void OnMsgVipAddChipTo(object msg)
        {
            MsgVipAddChipTo serverMsg = (MsgVipAddChipTo)msg;

            if (serverMsg.artifactToNum > 0)
            {
                LobbyPopNotice.inst.vipAddMessage = string.Format("尊贵的VIP用户，现已将您的金币补足至{0}(含神器加成{1})",serverMsg.toNum,serverMsg.artifactToNum);
            }
            else
            {
                LobbyPopNotice.inst.vipAddMessage = string.Format("尊贵的VIP用户，现已将您的金币补足至{0}",serverMsg.toNum);
            }
        }

        /// <summary>
        /// Clears the monthly check-in flag whatever the code. Code 0 shows rewards with the
        /// artifact addition, 1 shows the already-claimed tip, and any other code shows the expired
        /// tip.
        /// </summary>
        public void OnMonthMemReward(object msg)
        {
            MsgMonthMemReward serverMsg = (MsgMonthMemReward)msg;
            var code = serverMsg.code;
            Me.monthMemCanCheckin = false;
            if(code==0)
                GameReward.Inst.ShowReward(serverMsg.rewards,serverMsg.artifactAddition);
            else if(code==1)
                MessageTip.Inst.Show("奖励不能重复领取！", 2f);
            else
                MessageTip.Inst.Show("月卡已过期！", 2f);
        }

        /// <summary>
        /// Code 0 shows rewards, 1 shows the wrong-code tip, and any other code shows the used-code
        /// tip.
        /// </summary>
        public void OnCodeViewReward(object msg)
        {
            MsgCodeGift serverMsg = (MsgCodeGift)msg;

            var code = serverMsg.code;
            if(code==0)
                GameReward.Inst.ShowReward(serverMsg.giftItems);
            else if (code == 1)
                MessageTip.Inst.Show("对不起,您输入的兑换码有误,请重新输入！", 2);
            else
                MessageTip.Inst.Show("对不起,您已经用过这个兑换码了！", 2);
        }

        /// <summary>
        /// Filters the menu. With disableCSButton set, btn_help is removed; otherwise on ios and
        /// windows btn_code is removed; everywhere else the list is kept. The checks are exclusive,
        /// so on ios with disableCSButton set btn_code stays.
        /// </summary>
        public void OnMsgMenuList(object msg)
        {
            MsgMenuList serverMsg = (MsgMenuList)msg;
            
            if (Global.disableCSButton)
            {
                LobbyMenu.menuLists = serverMsg.menus.FindAll(x => x != "btn_help");
            }
            else if (Global.platform == "ios" || Global.platform == "windows")
            {
                LobbyMenu.menuLists = serverMsg.menus.FindAll(x => x != "btn_code");
            }
            else
            {
                
                LobbyMenu.menuLists = serverMsg.menus;
            }
            EventCenter.Trigger("lobby_menu_list");
        }

        /// <summary>
        /// Shares its message type with the bind phone reward, and the action check makes each
        /// handler ignore replies meant for the other. On success the event is raised before the
        /// rewards are shown.
        /// </summary>
        public void OnMsgCertificationReward(object msg)
        {
            MsgCertificationReward serverMsg = (MsgCertificationReward)msg;
            if (serverMsg.action != "certificationReward") return;
            if (serverMsg.code == 0)
            {
                EventCenter.Trigger("certification_reward");
                GameReward.Inst.ShowReward(serverMsg.giftItems);
            }
            else
            {
                MessageTip.Inst.Show("奖励领取失败", 2);
            }
        }

        /// <summary>
        /// Mirrors OnMsgCertificationReward, but only for the bindPhoneReward action.
        /// </summary>
        public void OnMsgBindPhoneReward(object msg)
        {
            MsgCertificationReward serverMsg = (MsgCertificationReward)msg;
            if (serverMsg.action != "bindPhoneReward") return;
            if (serverMsg.code == 0)
            {
                EventCenter.Trigger("bind_phone_reward");
                GameReward.Inst.ShowReward(serverMsg.giftItems);

            }
            else
            {
                MessageTip.Inst.Show("奖励领取失败", 2);
            }

        }

        /// <summary>
        /// Hands the activity update to Hall before raising the view event.
        /// </summary>
        void OnMsgNewActivity(object msg)
        {
            Hall.SetActivity((MsgNewActivityUpdate)msg);
            EventCenter.Trigger("evt_new_activity_update");
        }

        /// <summary>
        /// Stores ball count, chip total and buckets. With balls left the game is shown; with none
        /// the lobby notice is shown instead.
        /// </summary>
        void OnMsgPinBallInfo(object msg)
        {
            MsgBallinkoInfo serverMsg = (MsgBallinkoInfo)msg;
            Ballinko.inst.ballNum = serverMsg.ballNum;
            Ballinko.inst.chipNum = serverMsg.chipNum;
            Ballinko.inst.buckets = serverMsg.bucketPool;
            if (Ballinko.inst.ballNum>0)
            {
                EventCenter.Trigger("evt_ballinko_show");
            }else
            {
                LobbyPopNotice.inst.ShowNotice();
            }
        }

        /// <summary>
        /// On success, stores the start and end buckets and the counts, parses the path into a
        /// BallTrack, and passes the reply on. Failures are ignored.
        /// </summary>
        void OnMsgPinBallReward(object msg)
        {
            MsgBallinkoReward serverMsg = (MsgBallinkoReward)msg;
            if (serverMsg.code == 0)
            {
                Ballinko.inst.beginBucket = serverMsg.startPos;
                Ballinko.inst.endBucket = serverMsg.endPos;
                Ballinko.inst.ballNum = serverMsg.ballNum;
                Ballinko.inst.chipNum = serverMsg.totalChip;
                BallTrack track = new BallTrack();
                track.Parse(serverMsg.path);
                EventCenter.Trigger("evt_ballinko_start", serverMsg);
            }
        }

        void OnMsgGetShareInfo(object msg)
        {
            var _msg = (MsgGetShareInfo)msg;
            ShareMgr.inst.OnMsgGetShareInfo(_msg);
        }

        /// <summary>
        /// Requests a daily quest update whether or not the share reward succeeded. Rewards are
        /// shown only for code 0.
        /// </summary>
        void OnMsgGetShareReward(object msg)
        {
            var _msg = (MsgGetShareReward)msg;
            NetSender.SendFishMsg("daily_quest","update");
            if (_msg.code == 0)
            {
                GameReward.Inst.ShowReward(_msg.giftItems);
            }
        }

        /// <summary>
        /// Core account listeners: change notices, user info, game data, property changes, the hall
        /// notice and the purchase addition.
        /// </summary>
        public void InitMain()
        {
            NetCenter.Listen("update_notify", OnMsgUpdateNotify);
            NetCenter.Listen("user_info", OnMsgUserInfo);
            NetCenter.Listen("game_data", OnMsgFishGameData);
            NetCenter.Listen("chg", OnMsgChange);
            NetCenter.Listen("user_hallNotice", OnMsgHallNotice);
            NetCenter.Listen("game_get_privilege_add_ratio_info", OnMsgBuyGoldAddition);
        }

        /// <summary>
        /// Each change key triggers one refresh request: udata asks for user info, gdata for game
        /// data, item for the item list, and message for the message list with typeid 1. Unknown
        /// keys are skipped.
        /// </summary>
        void OnMsgUpdateNotify(object obj)
        {
            var serverMsg = (MsgUpdateNotify)obj;

            for (int i = 0; i < serverMsg.changes.Count; i++)
            {
                var change = serverMsg.changes[i];
                switch (change)
                {
                    case "udata":
                        NetSender.SendHallMsg("user_info");
                        break;
                    case "gdata":
                        NetSender.SendHallMsg("game", "data");
                        break;
                    case "item":
                        NetSender.SendHallMsg("item", "list");
                        break;
                    case "message":
                        NetSender.SendHallMsg("message", "list", "typeid", 1);
                        break;
                }
            }
        }

        /// <summary>
        /// Sets user data, wings and player property data before raising user_info, then requests
        /// the menu list.
        /// </summary>
        void OnMsgUserInfo(object obj)
        {
            BI.Inst.ReportBi(120042);
            var msg = (MsgUserInfo)obj;
            Me.SetUserInfo(msg);
            Wing.inst.InitWingsInfo(msg.udata.wingsInfo);
            HandlerPlayerProperty.inst.SetPlayerData(msg);
            EventCenter.Trigger("user_info");
            NetSender.GetMenuList();
        }

        /// <summary>
        /// Hands the game data to every holder that reads it. Game 28 also requests the three-day
        /// gift info, sets the achievement switch and picks the maximum weapon id: 2157 when
        /// isNewWeaponForgeOpen is 1, and 2149 otherwise. Game 9999 sets the share multipliers.
        /// </summary>
        void OnMsgFishGameData(object obj)
        {
            MsgGameData msg = (MsgGameData)obj;
            Me.SetGameData(msg);
            Lottery.inst.SetLotteryData(msg);
            Weapon.inst.SetWeaponData(msg);
            Wing.inst.SetDressWingId(msg);
            Bag.inst.SetGameData(msg);
            Store.inst.SetGameData(msg);
            GoldenPig.inst.InitGameData(msg);
            Sign.inst.InitGameData(msg);
            LobbyPopNotice.inst.InitGameData(msg);
            Certificate.inst.SetGameData(msg);
            if (msg.gameId == 28)
            {
                ThreeDayGiftModel.inst.ReqActInfo();
                Achievement.inst.isShowAchievement = msg.gdata.achievement_open;
                PlayerInfo.WeaponInfo.maxWeaponId = msg.gdata.isNewWeaponForgeOpen == 1 ? 2157 : 2149;
            }
            if (msg.gameId == 9999)
            {
                ShareMgr.inst.miniBossMul = msg.gdata.wx_share_multi_boss;
                ShareMgr.inst.miniCaiShen = msg.gdata.wx_share_multi_caishen;
            }
        }

        /// <summary>
        /// Applies the change to Me, the bag and the hunt shark holder first. Changes for another
        /// user are applied to that user's player entry only inside a room, and only when the
        /// player list exists and the player is found.
        /// </summary>
        void OnMsgChange(object obj)
        {
            MsgChg serverMsg = (MsgChg)obj;
            Me.ChangeData(serverMsg);
            Bag.inst.ChangeData(serverMsg);
            ActivityHuntShark.inst.ChangeData(serverMsg);

            if (serverMsg.userId != Me.userId && serverMsg.ud != null)
            {
                if (Game.roomId > 0)
                {
                    if (Game.players == null) return;
                    PlayerInfo player = Game.players.Get(serverMsg.userId);
                    if (player != null)
                        player.ChangeData(serverMsg.ud);
                }
            }
        }

        void OnMsgHallNotice(object obj)
        { 
            var msg = (MsgLobbyNotice)obj;
            Hall.notice_url = msg.notice;
        }
        /// <summary>
        /// Raises buy_gold_addition with result.privilege_add_ratio, then parses the same reply as
        /// a theme addition and raises that too.
        /// </summary>
        void OnMsgBuyGoldAddition(object jobj)
        {
            var recv = (JObject)jobj;
            var result =(JObject)recv.GetValue("result");
            int privilege_add_ratio = (int)result.GetValue("privilege_add_ratio");
            EventCenter.Trigger("buy_gold_addition",privilege_add_ratio);

            MsgShopThemeAddition msgData = new MsgShopThemeAddition((JObject)jobj);
            EventCenter.Trigger("shop_theme_addition",msgData);
        }


        public void InitMiniGame()
        {
            NetCenter.Listen("miniGame_info", OnMsgMiniGameInfo);
            NetCenter.Listen("mini_game_start", OnMsgMiniGameStart);
            NetCenter.Listen("miniGame_draw", OnMsgMiniGameDraw);
            NetCenter.Listen("miniGame_spin", OnMsgMiniGameSpin);
        }

        /// <summary>
        /// Mini game info and start go to MiniGame.Inst, and a start with reason 0 also raises
        /// start_mini_game.
        /// </summary>
        private void OnMsgMiniGameInfo(object msg)
        {
            var serverMsg = (MsgMiniGameInfo)msg;
            MiniGame.Inst.SetMiniGameInfo(serverMsg);
        }

        private void OnMsgMiniGameStart(object obj)
        {
            var msg = (MsgMiniGameStart)obj;
            if (msg.reason == 0)
            {
                MiniGame.Inst.MiniGameStart(msg);
                EventCenter.Trigger("start_mini_game", msg.seatId, msg.cardId);
            }
        }

        /// <summary>
        /// Only reason 0 is handled. An ending draw tells every seat the total win, while the draw
        /// details go only to the own seat.
        /// </summary>
        private void OnMsgMiniGameDraw(object obj)
        {
            MsgMiniGameDraw msg = (MsgMiniGameDraw)obj;
            if(msg.reason == 0)
            {
                if(msg.isEnd == 1)
                {
                    EventCenter.Trigger("mini_game_end", msg.totalWin, msg.seatId);
                }
                if (msg.seatId == Game.seatId)
                {
                    EventCenter.Trigger("mini_game_draw", msg.isEnd, msg.seatId, msg.loc, msg.win, msg.totalWin, msg.reward);
                }
            }
        }

        /// <summary>
        /// Every successful spin ends the mini game for listeners, and the own seat also gets the
        /// spin result.
        /// </summary>
        private void OnMsgMiniGameSpin(object obj)
        {
            var msg = (MsgMiniGameSpin)obj;
            if (msg.reason == 0)
            {
                EventCenter.Trigger("mini_game_end", msg.totalWin,msg.seatId);
                if (msg.seatId == Game.seatId)
                {
                    EventCenter.Trigger("mini_spin_over", msg.reward, msg.win, msg.totalWin);
                }
            }
        }

        public  void InitMonopoly()
        {
            NetCenter.Listen("game_notify_monopoly_info", OnMsgMonopolyInfo);
            NetCenter.Listen("game_monopoly_move", OnMsgMonopolyMove);
            NetCenter.Listen("game_monopoly_map", OnMsgMonopolyMap);
            NetCenter.Listen("game_monopoly_task_notify", OnMsgMonopolyNotifyDailyReward);
            NetCenter.Listen("game_monopoly_task_get", OnMsgMonopolyGetDailyReward);
        }

        /// <summary>
        /// Stores the spin bar values and count before passing the whole reply on.
        /// </summary>
        private void OnMsgMonopolyInfo(object obj)
        {
            var msg = (MsgMonopolyInfo)obj;
            MonopolyData.spinBarValue = msg.spinBarValue;
            MonopolyData.spinBarTotal = msg.spinBarTotal;
            MonopolyData.spinLeft = msg.spinLeft;
            EventCenter.Trigger("evt_monopoly_info",msg);
        }

        /// <summary>
        /// On success, copies the map into MonopolyData. row is the final index divided by 10 with
        /// integer division, so index 37 gives row 3. The event is raised with the reply on failure
        /// too, without touching the data.
        /// </summary>
        private void OnMsgMonopolyMap(object obj)
        {
            var msg = (MsgMonopolyMap)obj;
            if (msg.code == 0)
            {
                MonopolyData.chessIndex = msg.pos;
                MonopolyData.missionId = msg.mission_id;
                MonopolyData.finalRewards = msg.finalRewards;
                MonopolyData.mission_rewards = msg.missionRewards;
                MonopolyData.pointers = msg.pointers;
                MonopolyData.transfers = msg.transfers;
                MonopolyData.rewards = msg.rewards;
                MonopolyData.finalPos = msg.fianlIndex;
                MonopolyData.row = msg.fianlIndex / 10;
                MonopolyData.addition = msg.addition;
                MonopolyData.activityLeftSecond = msg.activityLeftSeconds;
                EventCenter.Trigger("evt_monopoly_map",msg);
            }
            else
            {
                EventCenter.Trigger("evt_monopoly_map",msg);
            }
        }

        /// <summary>
        /// On success, stores spins and moves and replaces the current mission's prize. Mission ids
        /// start at 1, so mission 2 writes index 1. One of item 3564 is taken through a property
        /// event. The event fires on failure as well.
        /// </summary>
        private void OnMsgMonopolyMove(object obj)
        {
            var msg = (MsgMonopolyMove)obj;
            if (msg.code == 0)
            {
                MonopolyData.spin_num = msg.spinNum;
                var missionId = MonopolyData.missionId;
                MonopolyData.mission_rewards[missionId-1] = msg.cur_mission_prize;
                MonopolyData.move_list = msg.move_list;
                MonopolyData.move_rewards = msg.move_rewards;
                HandlerPlayerProperty.inst.RegisterPropertyEvent(0f, -1, 3564);
                EventCenter.Trigger("evt_monopoly_spin_end", msg);
            }
            else
            {
                EventCenter.Trigger("evt_monopoly_spin_end", msg);
            }
        }

        /// <summary>
        /// Failed notices are dropped. A success stores the daily counters, the first reward item
        /// and the task id.
        /// </summary>
        private void OnMsgMonopolyNotifyDailyReward(object obj)
        {
            MsgMonopolyNotifyDailyReward msg = (MsgMonopolyNotifyDailyReward)obj;
            if (msg.code != 0)
            {
                return;
            }
            MonopolyData.dailyRewardDayUseCount = msg.dayUseCount;
            MonopolyData.dailyRewardTotalCount = msg.totalCount;
            MonopolyData.alreadyGet = msg.recvFlag;
            MonopolyData.dailyRewardItem = msg.items[0];
            MonopolyData.dailyRewardLeftSeconds = msg.leftSeconds;
            MonopolyData.dailyTaskId = msg.task_id;
            EventCenter.Trigger("monopoly_notify_daily_reward");
        }

        /// <summary>
        /// Failed claims are dropped. A success keeps the first item and marks the reward as taken.
        /// </summary>
        void OnMsgMonopolyGetDailyReward(object obj)
        {
            MsgMonopolyGetDailyReward msg = (MsgMonopolyGetDailyReward)obj;
            if (msg.code != 0)
            {
                return;
            }
            MonopolyData.dailyRewardItem = msg.items[0];
            MonopolyData.alreadyGet = true;
            EventCenter.Trigger("monopoly_get_daily_reward");
        }

        /// <summary>
        /// Also listens to multiple_changed to recompute the newbie fire count.
        /// </summary>
        public void InitNewbieReward()
        {
            EventCenter.Listen("multiple_changed", OnEvtMultipleChange);
            NetCenter.Listen("new_user_envelopes_info", OnMsgNewbieReward);
            NetCenter.Listen("game_new_user_fowfmpqft_lottery", OnMsgNewbieRewardLottery);
            NetCenter.Listen("game_new_user_fowfmpqft_huanqu", OnMsgNewbieRewardHuanqu);
        }
        private void OnMsgNewbieReward(object obj)
        {
            var msg = (MsgNewBieRewardInfo)obj;
            NewbieReward.inst.SetNewbieReward(msg);
        }

        /// <summary>
        /// Only the own user's replies matter. Code 0 applies the lottery, codes 1 to 3 show tips,
        /// and others show nothing.
        /// </summary>
        private void OnMsgNewbieRewardLottery(object obj)
        {
            var msg = (MsgNewBieRewardLottery)obj;
            if(msg.userId == Me.userId)
            {
                if (msg.code == 0)
                {
                    NewbieReward.inst.SetNewbieRewardLottery(msg);
                }else if(msg.code == 1){
                    MessageTip.Inst.Show("房间未开启",2);
                }
                else if (msg.code == 2){
                    MessageTip.Inst.Show("抽奖次数用完",2);
                }
                else if (msg.code == 3){
                    MessageTip.Inst.Show("开火数不足",2);
                }
            }
        }

        /// <summary>
        /// For the own user, code 0 applies the exchange and shows one item 3208; any other code
        /// shows the requirement tip.
        /// </summary>
        private void OnMsgNewbieRewardHuanqu(object obj)
        {
            var msg = (MsgNewBieRewardHuanqu)obj;
            if (msg.userId == Me.userId)
            {
                if (msg.code == 0)
                {
                    NewbieReward.inst.SetNewbieRewardHuanqu(msg);
                    GameReward.Inst.ShowReward(new List<MsgGiftItem> { new MsgGiftItem(3208, 1) });
                }
                else
                {
                    MessageTip.Inst.Show("需要累计50元才能兑换哦", 2);
                }
            }
        }

        /// <summary>
        /// arr holds the seat id and the multiple as boxed ints. Skipped while the newbie task is
        /// hidden. For the own seat, the needed shot count is needCostChip divided by the multiple,
        /// rounded up by Math.Ceiling.
        /// </summary>
        private void OnEvtMultipleChange(params object[] arr)
        {
            int seatId = (int)arr[0];
            int multiple = (int)arr[1];

            if (!NewbieReward.isShowNewbieTask)
            {
                return;
            }
            if (seatId == Game.seatId)
            {
                NewbieReward.inst.needFireNum = System.Math.Ceiling(NewbieReward.inst.needCostChip / multiple);
                EventCenter.Trigger("newbie_reward_change");
            }
        }

        public void InitNianMonster()
        {
            NetCenter.Listen("bigNianInfo", OnNianMonsterMsgTableInfo);
            NetCenter.Listen("game_get_bigNianInfo", OnMsgBigMonsterInfo);
            NetCenter.Listen("game_big_nian_rank_info", OnMsgBigMonsterRankInfo);
            NetCenter.Listen("game_big_nian_co_hp", OnMsgBigMonsterCoHp);
            NetCenter.Listen("game_big_nian_lose_hp", OnMsgBigMonsterLoseHp);
            NetCenter.Listen("game_big_nian_end", OnMsgBigMonsterEnd);
            NetCenter.Listen("game_server_big_nian_get_reward", OnMsgBigMonsterReward);
            NetCenter.Listen("game_big_nian_dead", OnMsgBigMonsterDead);
            NetCenter.Listen("game_big_nian_near_end", OnMsgBigMonsterNearEnd);
            NetCenter.Listen("game_big_nian_ready", OnMsgBigMonsterReady);
            NetCenter.Listen("game_big_nian_start", OnMsgBigMonsterStart);
        }

        /// <summary>
        /// Stores the table's nian state. totalHp is the sum of the first three stage values; for
        /// example, 100, 200 and 300 give 600.
        /// </summary>
        private void OnNianMonsterMsgTableInfo(object obj)
        {
            MsgBigMonsterTableInfo msg = (MsgBigMonsterTableInfo)obj;
            NianMonster.inst.bigNianHp = msg.bigNianHp;
            NianMonster.inst.bigNianLeftTs = msg.bigNianLeftTs;
            NianMonster.inst.bigNianOpen = msg.bigNianOpen;
            NianMonster.inst.bigNianStat = msg.bigNianStat;
            Debug.Log("OnNianMonsterMsgTableInfo:"+NianMonster.inst.bigNianStat);
            NianMonster.inst.bigNianVersion = msg.bigNianVersion;
            NianMonster.inst.stageHpInfo = msg.stageHpInfo;
            NianMonster.inst.totalHp = NianMonster.inst.stageHpInfo[0] + NianMonster.inst.stageHpInfo[1] + NianMonster.inst.stageHpInfo[2];
            EventCenter.Trigger("big_monster_Info_ready");
        }

        /// <summary>
        /// Only code 0 stores the open days and raises the intro event with the start and end
        /// dates.
        /// </summary>
        private void OnMsgBigMonsterInfo(object obj)
        {
            MsgBigMonsterInfo msgBigMonster = (MsgBigMonsterInfo)obj;
            if(msgBigMonster.code == 0)
            {
                NianMonster.inst.openDateList = msgBigMonster.dayList;
                EventCenter.Trigger("big_monster_intro", msgBigMonster.startDate, msgBigMonster.endDate);
            }
        }

        /// <summary>
        /// Stores the ranks and the key list from the reply and sorts the key list in place in
        /// ascending order.
        /// </summary>
        private void OnMsgBigMonsterRankInfo(object obj)
        {
            MsgBigMonsterRankInfo msgBigMonsterRank = (MsgBigMonsterRankInfo)obj;
            NianMonster.inst.bigMonsterRanks = msgBigMonsterRank.bigMonsterRanks;
            NianMonster.inst.rankKeyList = msgBigMonsterRank._bigMonsterRanksKey;
            NianMonster.inst.rankKeyList.Sort();
            EventCenter.Trigger("big_monster_history");
        }

        private void OnMsgBigMonsterCoHp(object obj)
        {
            MsgBigMonsterCoHp msgBigMonsterCoHp = (MsgBigMonsterCoHp)obj;
            EventCenter.Trigger("big_monster_sync_hp", msgBigMonsterCoHp.currentHp);
        }

        /// <summary>
        /// Raises two events, the hp update and a drop. The drop looks up the catcher's seat and
        /// the own current weapon, so both players are expected to be present.
        /// </summary>
        private void OnMsgBigMonsterLoseHp(object obj)
        {
            MsgBigMonsterLoseHp msgBigMonsterLoseHp = (MsgBigMonsterLoseHp)obj;
            EventCenter.Trigger("big_monster_update_hp", msgBigMonsterLoseHp.fishId, msgBigMonsterLoseHp.catchUserId, msgBigMonsterLoseHp.lose, msgBigMonsterLoseHp.leftHp,msgBigMonsterLoseHp.rewards);
            EventCenter.Trigger("big_monster_drop", 3, Game.players.Get(msgBigMonsterLoseHp.catchUserId).seatId, 0, msgBigMonsterLoseHp.fishId, msgBigMonsterLoseHp._rewards, Game.players.me.curWeapon.weaponId, true);
        }

        /// <summary>
        /// The boss left without being killed. Stores the next time and an open time range
        /// formatted by GetTime, resets the state to 0, raises tips of kind 2, removes title and
        /// hp, then removes the fish view.
        /// </summary>
        private void OnMsgBigMonsterEnd(object obj)
        {
            MsgBigMonsterEnd msgBigMonsterEnd = (MsgBigMonsterEnd)obj;
            NianMonster.inst.nextTime = msgBigMonsterEnd.nextTs;
            NianMonster.inst.openTime = GetTime(msgBigMonsterEnd.startDate) + "-" + GetTime(msgBigMonsterEnd.endDate);
            NianMonster.inst.bigNianStat = 0;
            EventCenter.Trigger("big_monster_tips", 2, msgBigMonsterEnd.rankInfo, msgBigMonsterEnd.mineDamage, msgBigMonsterEnd.startDate, msgBigMonsterEnd.endDate);
            EventCenter.Trigger("big_monster_del_title");
            EventCenter.Trigger("big_monster_del_hp");
            GameView.inst.FishDie(msgBigMonsterEnd.fishId, 1, 0, null, 0,0);
        }

        private void OnMsgBigMonsterReward(object obj)
        {
            MsgBigMonsterGetReward serverMsg = (MsgBigMonsterGetReward)obj;
            if(serverMsg.code == 0 && serverMsg.userId == Me.userId)
            {
                GameReward.Inst.ShowReward(serverMsg.rewards);
            }
        }

        /// <summary>
        /// The boss was killed. Same steps as OnMsgBigMonsterEnd, but the tips are of kind 3 and
        /// catch_boss is raised when the catcher is found.
        /// </summary>
        private void OnMsgBigMonsterDead(object obj)
        {
            MsgBigMonsterEnd msgBigMonsterEnd = (MsgBigMonsterEnd)obj;
            NianMonster.inst.nextTime = msgBigMonsterEnd.nextTs;
            NianMonster.inst.openTime = GetTime(msgBigMonsterEnd.startDate) + "-" + GetTime(msgBigMonsterEnd.endDate);
            NianMonster.inst.bigNianStat = 0;
            EventCenter.Trigger("big_monster_tips", 3, msgBigMonsterEnd.rankInfo, msgBigMonsterEnd.mineDamage, msgBigMonsterEnd.startDate, msgBigMonsterEnd.endDate);
            EventCenter.Trigger("big_monster_del_title");
            EventCenter.Trigger("big_monster_del_hp");
            var player = Game.players.Get(msgBigMonsterEnd.catchUserId);
            if (player != null)
            {
                EventCenter.Trigger("catch_boss", 3, player.seatId,0, msgBigMonsterEnd.fishId,null, player.curWeapon.weaponId,0,0);
            }
            GameView.inst.FishDie(msgBigMonsterEnd.fishId, 3, 0, null, 0, 0);
        }

        /// <summary>
        /// Only the own user gets the near-end event.
        /// </summary>
        private void OnMsgBigMonsterNearEnd(object obj)
        {
            MsgBigMonsterNearEnd serverMsg = (MsgBigMonsterNearEnd)obj;
            if(serverMsg.userId == Me.userId)
            {
                EventCenter.Trigger("big_monster_near_end");
            }
        }

        /// <summary>
        /// big_monster_ready is raised before bigNianStat becomes 1, so listeners still see the
        /// previous state.
        /// </summary>
        private void OnMsgBigMonsterReady(object obj)
        {
            MsgBigMonsterReady msg = (MsgBigMonsterReady)obj;
            NianMonster.inst.bigNianVersion = msg.bigNianVersion;
            NianMonster.inst.bigNianLeftTs = msg.leftTs;
            EventCenter.Trigger("big_monster_ready");
            NianMonster.inst.bigNianStat = 1;
        }

        /// <summary>
        /// Start sets state 2 and fills hp to the full three-stage total before raising both
        /// events.
        /// </summary>
        private void OnMsgBigMonsterStart(object obj)
        {
            MsgBigMonsterStart msg = (MsgBigMonsterStart)obj;
            NianMonster.inst.bigNianStat = 2;
            NianMonster.inst.stageHpInfo = msg.stageHpInfo;
            NianMonster.inst.totalHp = NianMonster.inst.stageHpInfo[0] + NianMonster.inst.stageHpInfo[1] + NianMonster.inst.stageHpInfo[2];
            NianMonster.inst.bigNianHp = NianMonster.inst.totalHp;
            NianMonster.inst.bigNianLeftTs = msg.leftTs;
            EventCenter.Trigger("big_monster_start");
            EventCenter.Trigger("big_monster_hp");
        }

        /// <summary>
        /// timeStamp is whole seconds since the epoch, written as digits. Appending seven zeros
        /// turns seconds into ticks of 100 ns, so "86400" becomes 864000000000 ticks, one day.
        /// ToLocalTime treats the unspecified epoch as UTC, so the month and day are local. D1 adds
        /// no padding, so 3 stays "3". A non-numeric string makes long.Parse throw.
        /// </summary>
        public static string GetTime(string timeStamp)
        {
            System.DateTime dtStart = new System.DateTime(1970, 1, 1).ToLocalTime();
            long lTime = long.Parse(timeStamp + "0000000");
            System.TimeSpan toNow = new System.TimeSpan(lTime);
            dtStart = dtStart.Add(toNow);

            string month = string.Format("{0:D1}", dtStart.Month);
            string day = string.Format("{0:D1}", dtStart.Day);

            return (month +"月" +day + "日");
        }

        /// <summary>
        /// In-game listeners for weapon multiple, fish groups, firing, catches and every table
        /// skill.
        /// </summary>
        public void InitPlay()
        {
          
            NetCenter.Listen("gchg", OnMsgMultipleChanged);
            NetCenter.Listen("add_group", OnMsgAddFishGroup);
            NetCenter.Listen("fire_response", OnMsgFireResponse);
            NetCenter.Listen("fire_broadcast", OnMsgFireBroadcast);
            NetCenter.Listen("catch_success", OnMsgCatchSuccess);
            NetCenter.Listen("catch_failed", OnMsgCatchFailed);
            NetCenter.Listen("magicLamp", OnMsgSkillSummon);
            NetCenter.Listen("focus_use", OnMsgSkillLockBegin);
            NetCenter.Listen("focus_fish", OnMsgSkillLockFish);
            NetCenter.Listen("focus_release", OnMsgSkillLockEnd);
            NetCenter.Listen("storm_use", OnMsgSkillFuryBegin);
            NetCenter.Listen("storm_fish", OnMsgSkillFuryFish);
            NetCenter.Listen("storm_release", OnMsgSkillFuryEnd);
            NetCenter.Listen("skill_freeze", OnMsgSkillFreezeBegin);
            NetCenter.Listen("freeze_release", OnMsgSkillFreezeEnd);
            NetCenter.Listen("laser_use", OnMsgLaserUse);
            NetCenter.Listen("laser_shot", OnMsgLaserShot);
            NetCenter.Listen("laser_penetrate", OnMsgLaserHit);
            NetCenter.Listen("laser_release", OnMsgLaserOver);
            NetCenter.Listen("nbomb_use", OnMsgNbombBegin);
            NetCenter.Listen("nbomb_shot", OnMsgNbombFire);
            NetCenter.Listen("nbomb_explode", OnMsgNbombExplode);
            NetCenter.Listen("supper_nbomb_use", OnMsgSuperNbombBegin);
            NetCenter.Listen("supper_nbomb_shot", OnMsgSuperNbombFire);
            NetCenter.Listen("supper_nbomb_explode", OnMsgSuperNbombExplode);
            NetCenter.Listen("skill_return", OnMsgSkillReturn);
        }

        /// <summary>
        /// Failed changes are dropped. A seatId of 0 or less means the own seat. The current weapon
        /// always changes; the max weapon changes only when the new level is higher.
        /// </summary>
        void OnMsgMultipleChanged(object obj)
        {
            var serverMsg = (MsgGchg)obj;
            if (serverMsg.reason > 0) return;
            int seatId = serverMsg.seatId > 0 ? serverMsg.seatId : Game.seatId;
            PlayerInfo player = Game.players.Get(seatId);
            if (player == null) return;
            player.curWeapon.Change(serverMsg.gLv);
            if (serverMsg.gLv > player.maxWeapon.weaponId)
            {
                player.maxWeapon.Change(serverMsg.gLv);
            }
            EventCenter.Trigger("multiple_changed", seatId, player.curWeapon.multiple, false);
        }

        /// <summary>
        /// Caches every group. The first boss or special group whose start fish is found sets the
        /// coming fish. If the start fish is missing, the group is logged and the search continues
        /// with later groups. special_fish_coming fires at most once per message.
        /// </summary>
        void OnMsgAddFishGroup(object obj)
        {
            var msg = (MsgAddGroup)obj;
            var isBossComing = false;
            int specialFishResId = 0;
            int specialFishId = 0;
            for (int i = 0; i < msg.groups.Count; i++)
            {
                MsgAddGroup.Group group = msg.groups[i];
                var groupType = group.grpId;
                Game.fishManager.Cache(groupType, group.fStartId, group.enT);
                if (!isBossComing)
                {
                    if (groupType.IndexOf("boss") != -1 || groupType.IndexOf("special") != -1)
                    {
                        specialFishId = group.fStartId;
                        var spfish = Game.fishManager.GetByFishId(specialFishId);
                        if (spfish == null)
                        {
                            Debug.LogWarning("specialFish is null : " + groupType);
                            continue;
                        }
                        specialFishResId = spfish.fishResId;
                        isBossComing = true;
                    }
                }
            }
            if (isBossComing)
            {
                EventCenter.Trigger("special_fish_coming", specialFishId, specialFishResId); 
            }
        }

        /// <summary>
        /// A failure removes the own bullet when a view exists. A success sets the own gold from
        /// totalGold on both the player and Me, subtracts the shot cost through
        /// HandlerPlayerProperty, and updates the newbie counter.
        /// </summary>
        void OnMsgFireResponse(object obj)
        {
            BI.Inst.ReportBiJustOnce(120061);
            var serverMsg = (MsgFireResponse)obj;
            if (serverMsg.reason != 0)
            {
                if (GameView.inst != null) GameView.inst.BulletDie(Game.seatId, serverMsg.bulletId);
            }
            else
            {
                Game.players.Get(Game.seatId).gold = serverMsg.totalGold;
                Me.SetGold(serverMsg.totalGold);
                HandlerPlayerProperty.inst.SubtractGold(serverMsg.gold);
                NewbieReward.inst.OnFireResponse(serverMsg.gold, serverMsg.weaponId);
            }
        }

        /// <summary>
        /// Ignored outside a game. Other seats get their gold set and broadcast as
        /// gold_info_change. Every seat, the own one included, triggers ARENA_SUB_BULLET and has
        /// its bullet cached at the UI position.
        /// </summary>
        void OnMsgFireBroadcast(object obj)
        {
            if (!Game.playing) return;
            var serverMsg = (MsgFireBroadcast)obj;
            var player = Game.players.Get(serverMsg.seatId);
            if (player != null)
            {
                if (player.seatId != Game.seatId)
                {
                    player.gold = serverMsg.gold;
                    EventCenter.Trigger("gold_info_change", player.userId, serverMsg.gold);
                }
                EventCenter.Trigger("ARENA_SUB_BULLET", player.seatId);
                Game.bulletManager.Cache(serverMsg.seatId, serverMsg.bulletId, player.isFury, player.curWeapon, player.lockFishId, Position.Percent2ValueUI(serverMsg.x, serverMsg.y));
            }
        }

        /// <summary>
        /// Raises catch_success with 3 as the first argument, then removes the fish view when one
        /// exists.
        /// </summary>
        void OnMsgCatchSuccess(object obj)
        {
            var serverMsg = (MsgCatchSuccess)obj;
            EventCenter.Trigger("catch_success", 3, serverMsg.seatId,serverMsg.bulletId,serverMsg.fishId,serverMsg.items,serverMsg.weaponId, true);
            if (GameView.inst != null) GameView.inst.FishDie(serverMsg.fishId, 3, serverMsg.seatId, serverMsg.items,serverMsg.dirx,serverMsg.diry);
        }

        /// <summary>
        /// Only reason 3 is logged.
        /// </summary>
        void OnMsgCatchFailed(object obj)
        {
            var serverMsg = (MsgCatchFailed)obj;
            if (serverMsg.reason == 3)
            {
                Debug.LogWarningFormat("invalid fish: {0}, {1}", serverMsg.fishId, serverMsg.bulletId);
            }
        }

        /// <summary>
        /// A failure shows the configured text to the own seat only. A success passes the seat,
        /// group and diamond flag on.
        /// </summary>
        void OnMsgSkillSummon(object obj)
        {
            MsgSummon msg = (MsgSummon)obj;
            if (msg.reason != 0)
            {
                if (msg.seatId == Game.seatId) MessageTip2.Inst.Show(Config.Str(msg.str), MessageTip2.MessageTypes.skill);
                return;
            }
            EventCenter.Trigger("skill_summon", msg.seatId, msg.groupId,msg.isUseDiamond);
        }

        /// <summary>
        /// A start failure shows the configured text to the own seat only. A success needs both
        /// Game.players and Game.play. The own user's lock flag is set before the event, effect and
        /// sound.
        /// </summary>
        void OnMsgSkillLockBegin(object obj)
        {
            MsgLockUse msg = (MsgLockUse)obj;
            if (msg.reason > 0)
            {
                if (msg.seatId == Game.seatId) MessageTip2.Inst.Show(Config.Str(msg.str), MessageTip2.MessageTypes.skill);
                return;
            }
            if (Game.players != null && Game.play != null)
            {
                PlayerInfo player = Game.players.Get(msg.seatId);
                if (player == null) return;
                if (player.userId == Me.userId) Game.play.isSkillLock = true;
                EventCenter.Trigger("set_lock_stat", msg.seatId,true,msg.isUseDiamond);
                GameEffect.inst.LockEffect(msg.seatId);
                Audio.PlayEffect("lock");
            }
        }

        /// <summary>
        /// Stores the locked fish on the seat's player and tells the battery which fish to follow.
        /// </summary>
        void OnMsgSkillLockFish(object obj)
        {
            MsgLockFish msg = (MsgLockFish)obj;
            if (Game.players != null)
            {
                PlayerInfo player = Game.players.Get(msg.seatId);
                if (player != null)
                {
                    player.lockFishId = msg.fId;
                    EventCenter.Trigger("battery_lock_fish", msg.seatId, msg.fId);
                }
            }
        }

        /// <summary>
        /// Release clears the own lock flag. If the player is still in fury, the locked fish and
        /// effect are kept, because fury also uses lockFishId.
        /// </summary>
        void OnMsgSkillLockEnd(object obj)
        {
            MsgLockRelease msg = (MsgLockRelease)obj;
            if (Game.players != null)
            {
                PlayerInfo player = Game.players.Get(msg.seatId);
                if (player != null)
                {
                    if (player.userId == Me.userId) Game.play.isSkillLock = false;
                    if (!player.isFury)
                    {
                        player.lockFishId = 0;
                        GameEffect.inst.UnLockEffect(msg.seatId);
                    }
                    EventCenter.Trigger("set_lock_stat", msg.seatId, false,false);
                    EventCenter.Trigger("battery_unlock_fish", msg.seatId);
                }
            }
        }

        /// <summary>
        /// Mirrors OnMsgSkillLockBegin for fury. It marks the player as in fury, and for the own
        /// user also sets Game.play.isSkillFury.
        /// </summary>
        void OnMsgSkillFuryBegin(object obj)
        {
            MsgLockUse msg = (MsgLockUse)obj;
            if (msg.reason > 0)
            {
                if (msg.seatId == Game.seatId) MessageTip2.Inst.Show(Config.Str(msg.str), MessageTip2.MessageTypes.skill);
                return;
            }
            if (Game.players != null)
            {
                PlayerInfo player = Game.players.Get(msg.seatId);
                if (player == null) return;
                player.isFury = true;
                if (player.userId == Me.userId) Game.play.isSkillFury = true;
                EventCenter.Trigger("set_fury_stat", msg.seatId, true, msg.isUseDiamond);
                GameEffect.inst.FuryEffect(msg.seatId);
            }
        }

        void OnMsgSkillFuryFish(object obj)
        {
            MsgLockFish msg = (MsgLockFish)obj;
            PlayerInfo player = Game.players.Get(msg.seatId);
            if (player != null)
            {
                player.lockFishId = msg.fId;
                EventCenter.Trigger("battery_lock_fish", msg.seatId, msg.fId);
            }
        }

        /// <summary>
        /// Fury end clears both the locked fish and the fury flag, then removes the effect.
        /// </summary>
        void OnMsgSkillFuryEnd(object obj)
        {
            MsgLockRelease msg = (MsgLockRelease)obj;
            PlayerInfo player = Game.players.Get(msg.seatId);
            if (Game.players != null && player != null)
            {
                player.lockFishId = 0;
                player.isFury = false;
                if (player.userId == Me.userId) Game.play.isSkillFury = false;
                EventCenter.Trigger("set_fury_stat", msg.seatId, false,false);
                GameEffect.inst.UnFuryEffect(msg.seatId);
                EventCenter.Trigger("battery_unlock_fish", msg.seatId);
            }
        }

        /// <summary>
        /// Freezes fish. frozenBgnTime is set only while it is 0, so overlapping freezes keep the
        /// first start time. It is reset to 0 on release.
        /// </summary>
        void OnMsgSkillFreezeBegin(object obj)
        {
            MsgFreeze msg = (MsgFreeze)obj;
            if (msg.reason > 0)
            {
                if (msg.seatId == Game.seatId) MessageTip2.Inst.Show(Config.Str(msg.str), MessageTip2.MessageTypes.skill);
                return;
            }
            Game.fishManager.Freeze(msg.frozenTime);
            Game.play.isSkillFrozen = true;
            if (Game.play.frozenBgnTime == 0) Game.play.frozenBgnTime = msg.frozenTime;
            EventCenter.Trigger("evt_freeze", msg.seatId,msg.frozenTime,msg.isUseDiamond);
            if (GameView.inst != null && GameEffect.inst != null)
            {
                GameView.inst.Freeze();
                GameEffect.inst.FreezeEffect();
            }
            Audio.PlayEffect("freeze");
        }

        /// <summary>
        /// Unfreezes the fish with the stored start time and the release time. The view, effect and
        /// flags are reset only when a view and play state exist.
        /// </summary>
        void OnMsgSkillFreezeEnd(object obj)
        {
            MsgFreezeRelease msg = (MsgFreezeRelease)obj;
            Game.fishManager.Unfreeze(Game.play.frozenBgnTime, msg.releaseTime);
            EventCenter.Trigger("evt_unfreeze", Game.play.frozenBgnTime, msg.releaseTime);
            if (GameView.inst != null && Game.play != null)
            {
                double frozenBgnTime = Game.play.frozenBgnTime;
                GameView.inst.Unfreeze(frozenBgnTime, msg.releaseTime);
                GameEffect.inst.UnFreezeEffect();
                Game.play.isSkillFrozen = false;
                Game.play.frozenBgnTime = 0;
            }
        }

        /// <summary>
        /// Stores the laser skill id for later hits, sets the own laser flag, and adds an effect
        /// named by seat id, so each seat has its own laser effect.
        /// </summary>
        void OnMsgLaserUse(object obj)
        {
            var serverMsg = (MsgLaserUse)obj;
            if (serverMsg.reason != 0)
            {
                if (serverMsg.seatId == Game.seatId) MessageTip2.Inst.Show(Config.Str(serverMsg.str), MessageTip2.MessageTypes.skill);
                return;
            }
            PlayerInfo player = Game.players.Get(serverMsg.seatId);
            if (player != null)
            {
                player.laserSkillId = serverMsg.skillId;
            }
            if (serverMsg.seatId == Game.seatId) Game.play.isSkillLaser = true;
            GameEffect.inst.AddEffect<GameEffectLaser>(string.Concat("GameEffect_Laser_", serverMsg.seatId)).Init(serverMsg.seatId, serverMsg.skillId);
            EventCenter.Trigger("laser_begin", serverMsg.seatId, serverMsg.skillId);
        }

        /// <summary>
        /// The own seat's shots are not raised here; only other seats' shots go to laser_fire at
        /// their UI position.
        /// </summary>
        void OnMsgLaserShot(object obj)
        {
            var serverMsg = (MsgLaserShot)obj;
            if (serverMsg.seatId != Game.seatId)
            {
                EventCenter.Trigger("laser_fire", serverMsg.seatId, Position.Percent2ValueUI(serverMsg.x, serverMsg.y));
            }
        }

        /// <summary>
        /// weaponId is derived as laserSkillId minus 2905; for example, 2906 gives 1. Only caught
        /// fish raise catch_success and die.
        /// </summary>
        void OnMsgLaserHit(object obj)
        {
            var serverMsg = (MsgLaserHit)obj;
           
            PlayerInfo player = Game.players.Get(serverMsg.seatId);
            int weaponId = player.laserSkillId - 2905;
            if (serverMsg.isCatched)
            {
                EventCenter.Trigger("catch_success", 4, serverMsg.seatId,0, serverMsg.fId, serverMsg.items, weaponId, true);
                if (GameView.inst != null) GameView.inst.FishDie(serverMsg.fId, 3, serverMsg.seatId, serverMsg.items, 0,0);
            }
        }

        /// <summary>
        /// Resets the stored skill id to 0 so later hits no longer use it.
        /// </summary>
        void OnMsgLaserOver(object obj)
        {
            var serverMsg = (MsgLaserEnd)obj;
           
            PlayerInfo player = Game.players.Get(serverMsg.seatId);
            if(player != null)
            {
                player.laserSkillId = 0;
            }
            EventCenter.Trigger("laser_end", serverMsg.seatId,serverMsg.win);
        }

        /// <summary>
        /// The normal bomb uses effect id 5110. The super variant uses 5111 but raises the same
        /// events.
        /// </summary>
        void OnMsgNbombBegin(object obj)
        {
            var serverMsg = (MsgNbombBegin)obj;
            
            if (serverMsg.reason != 0)
            {
                if (serverMsg.seatId == Game.seatId) MessageTip2.Inst.Show(Config.Str(serverMsg.str), MessageTip2.MessageTypes.skill);
                return;
            }
            GameEffect.inst.AddEffect<GameEffectNbomb>("GameEffect_Nbomb_" + serverMsg.seatId).Init(serverMsg.seatId, 5110);
            EventCenter.Trigger("nbomb_begin", serverMsg.seatId, 5110, serverMsg.reason,serverMsg.isUseDiamond);
        }

        void OnMsgNbombFire(object obj)
        {
            var serverMsg = (MsgNbombFire)obj;
            Vector2 pos = new Vector2(serverMsg.x, serverMsg.y);
            EventCenter.Trigger("nbomb_fire",serverMsg.seatId,pos);
        }

        /// <summary>
        /// items maps fish id to chip. Each fish raises an explode event with its chip and is
        /// removed from the view.
        /// </summary>
        private void OnMsgNbombExplode(object obj)
        {
            var serverMsg = (MsgNbombExplode)obj;
            Vector2 pos = new Vector2(serverMsg.x, serverMsg.y);

            EventCenter.Trigger("nbomb_explode", serverMsg.seatId,serverMsg.win);
            foreach (var it in serverMsg.items)
            {
                int fishId = it.Key;
                int chip = serverMsg.items[fishId];
                EventCenter.Trigger("inner_skill_explode_fish", 3, serverMsg.seatId, 0, fishId, chip,0f,2205,true, 0);

                if (GameView.inst != null) GameView.inst.FishDie(fishId, 3, serverMsg.seatId, null, 0,0);
            }
        }

        void OnMsgSuperNbombBegin(object obj)
        {
            var serverMsg = (MsgNbombBegin)obj;

            if (serverMsg.reason != 0)
            {
                if (serverMsg.seatId == Game.seatId) MessageTip2.Inst.Show(Config.Str(serverMsg.str), MessageTip2.MessageTypes.skill);
                return;
            }
            GameEffect.inst.AddEffect<GameEffectNbomb>("GameEffect_Nbomb_" + serverMsg.seatId).Init(serverMsg.seatId, 5111);
            EventCenter.Trigger("nbomb_begin", serverMsg.seatId, 5111, serverMsg.reason,serverMsg.isUseDiamond);
        }

        void OnMsgSuperNbombFire(object obj)
        {
            var serverMsg = (MsgNbombFire)obj;
            Vector2 pos = new Vector2(serverMsg.x, serverMsg.y);
            EventCenter.Trigger("nbomb_fire", serverMsg.seatId, pos);
        }

        void OnMsgSuperNbombExplode(object obj)
        {
            var serverMsg = (MsgNbombExplode)obj;
            Vector2 pos = new Vector2(serverMsg.x, serverMsg.y);

            EventCenter.Trigger("nbomb_explode", serverMsg.seatId, serverMsg.win);
            foreach (var it in serverMsg.items)
            {
                int fishId = it.Key;
                int chip = serverMsg.items[fishId];

                EventCenter.Trigger("inner_skill_explode_fish", 3, serverMsg.seatId, 0, fishId, chip, 0f, 2205, true, 0);

                if (GameView.inst != null) GameView.inst.FishDie(fishId, 3, serverMsg.seatId, null, 0,0);
            }   
        }

        /// <summary>
        /// Returns the skill's item to the player through a property event with no delay.
        /// </summary>
        void OnMsgSkillReturn(object obj)
        {
            var serverMsg = (MsgSkillReturn)obj;
            Debug.Log("msg.item.itemId:"+serverMsg.item.itemId + "  msg.item.itemCount:"+serverMsg.item.itemCount);
            HandlerPlayerProperty.inst.RegisterPropertyEvent(0, serverMsg.item.itemCount, serverMsg.item.itemId);
        }

        public void InitPlaySbomb()
        {
            NetCenter.Listen("sbomb_get", OnMsgSbombGet);
            NetCenter.Listen("sbomb_burst", OnMsgSbombBurst);
            NetCenter.Listen("sbomb_locs", OnMsgSbombLoc);
        }

        /// <summary>
        /// Skips when the fish view no longer exists. The effect is placed at the fish's UI
        /// position with the burst count.
        /// </summary>
        void OnMsgSbombGet(object obj)
        {
            var serverMsg = (MsgSbombGet)obj;
            FishView view = GameView.inst.GetFishByFishId(serverMsg.fishId);
            if (view == null) return;
            Vector2 fishPos = GameView.inst.GetFishPosUI(serverMsg.fishId);
            GameEffect.inst.AddEffect<GameEffectBomb>("1402_sbomb_effect").Init(serverMsg.seatId, fishPos, serverMsg.burstTimes, serverMsg.fishId, view.fishResId);
        }

        void OnMsgSbombLoc(object obj)
        {
            var serverMsg = (MsgSbombLoc)obj;
            EventCenter.Trigger("sbomb_loc", serverMsg.locs);
        }

        /// <summary>
        /// Each exploded fish raises an event with its chip and dies, and then the overall burst is
        /// raised.
        /// </summary>
        void OnMsgSbombBurst(object obj)
        {
            var serverMsg = (MsgSbombBurst)obj;

            var items = serverMsg.items;
            foreach (var it in items)
            {
                int fishId = it.Key;
                int chip = items[fishId];
                EventCenter.Trigger("inner_skill_explode_fish", 3, serverMsg.seatId, 0, fishId, chip, 0f, serverMsg.weaponId,true, 0);

                GameView.inst.FishDie(fishId, 3, serverMsg.seatId, null, 0,0);
            }
            EventCenter.Trigger("sbomb_burst", serverMsg.seatId, serverMsg.loc, serverMsg.gain);
        }

        public void InitPlayBoss()
        {
            NetCenter.Listen("catch_boss", OnMsgCatchBoss);
            NetCenter.Listen("round_catch_gain", OnMsgRoundCatchGain);
            NetCenter.Listen("fire_phoenix_dead", OnMsgPhoenixExplode);
        }

        /// <summary>
        /// Removes cached fish with the same resource id as the caught boss. rounds 0 means the
        /// boss is finished, and this is passed as the last flag of catch_success.
        /// </summary>
        void OnMsgCatchBoss(object obj)
        {
            var serverMsg = (MsgCatchBoss)obj;
            var fv = GameView.inst.GetFishByFishId(serverMsg.fId);
            if (fv != null)
            {
                Game.fishManager.DeleteByFishResId(fv.fishResId);
            }
            bool isOver = serverMsg.rounds == 0;
            EventCenter.Trigger("catch_success", 3,serverMsg.seatId,0,serverMsg.fId,serverMsg.items,serverMsg.weaponId,isOver);
            EventCenter.Trigger("catch_boss", 3, serverMsg.seatId,0, serverMsg.fId , serverMsg.items, serverMsg.weaponId,serverMsg.rounds,serverMsg.gain,serverMsg.isCarrierBall,serverMsg.awake_round);
            if (GameView.inst != null) GameView.inst.FishDie(serverMsg.fId, 3, serverMsg.seatId, serverMsg.items,0,0);
        }

        /// <summary>
        /// Each fish's count comes from the first entry of its list.
        /// </summary>
        void OnMsgRoundCatchGain(object obj)//攻击boss炸掉的鱼
        {
            var serverMsg = (MsgRoundCatchGain)obj;
            var items = serverMsg.catchFishes;
            EventCenter.Trigger("boss_catch_round", serverMsg.fId, serverMsg.round, serverMsg.chip);
            foreach (var it in items)
            {
                int fishId = it.Key;
                var data = it.Value[0];
                EventCenter.Trigger("inner_skill_explode_fish", 3, serverMsg.seatId, 0, fishId, data.itemCount, 1f, 0, false, serverMsg.fId);
                GameView.inst.FishDie(fishId,3, serverMsg.seatId, null,0,0);
            }
        }

        void OnMsgPhoenixExplode(object obj)//凤凰炸掉的鱼
        {
            var serverMsg = (MsgPhoenixExplode)obj;
            var items = serverMsg.catchFishes;
            // Same steps as OnMsgRoundCatchGain, driven by the phoenix reply.
            EventCenter.Trigger("boss_catch_round", serverMsg.fId, serverMsg.round, serverMsg.chip);
            foreach (var it in items)
            {
                int fishId = it.Key;
                var data = it.Value[0];
                EventCenter.Trigger("inner_skill_explode_fish", 3,serverMsg.seatId,0,fishId,data.itemCount,1f,0,false,serverMsg.fId);
                GameView.inst.FishDie(fishId, 3, serverMsg.seatId, null,0,0);
            }
            
        }

        public void InitPlayDragonPlate()
        {
            NetCenter.Listen("dragonplate_get", OnMsgDragonPlateGet);
        }

        /// <summary>
        /// Places the dragon plate effect at the fish's UI position, with the scores, index and
        /// gain.
        /// </summary>
        void OnMsgDragonPlateGet(object obj)
        {
            var serverMsg = (MsgDragonPlate)obj;

            Vector2 fishPos = GameView.inst.GetFishPosUI(serverMsg.fishId);
            GameEffect.inst.AddEffect<GameEffectFishDragonPlate>("1410_dragonplate").Init(serverMsg.seatId, fishPos, serverMsg.fishId, serverMsg.scores, serverMsg.index, serverMsg.gain);
        }

        public void InitPlayDrill()
        {
            NetCenter.Listen("drill_get", OnMsgDrillGet);
            NetCenter.Listen("drill_fire", OnMsgDrillFire);
            NetCenter.Listen("drill_hit", OnMsgDrillHit);
            NetCenter.Listen("drill_over", OnMsgDrillOver);
            NetCenter.Listen("drill_explode", OnMsgDrillExplode);
        }

        /// <summary>
        /// Skips when the fish view no longer exists. The own user's drill flag is set before the
        /// effect is added.
        /// </summary>
        void OnMsgDrillGet(object obj)
        {
            var serverMsg = (MsgDrillGet)obj;
            FishView view = GameView.inst.GetFishByFishId(serverMsg.fishId);
            if (view == null) return;
            if (serverMsg.userId == Me.userId) Game.play.isSkillDrill = true;
            Vector2 fishPos = GameView.inst.GetFishPosUI(serverMsg.fishId);
            EventCenter.Trigger("drill_drop", serverMsg.seatId);
            GameEffect.inst.AddEffect<GameEffectDrill>("1401_drill_effect").Init(serverMsg.seatId, fishPos, serverMsg.fishId, view.fishResId);
        }

        /// <summary>
        /// Failed fires are dropped, and the own seat's fire is not raised here.
        /// </summary>
        void OnMsgDrillFire(object obj)
        {
            var serverMsg = (MsgDrillFire)obj;
            if (serverMsg.reason != 0) return;
            if (serverMsg.seatId != Game.seatId)
                EventCenter.Trigger("drill_fire", serverMsg.seatId, Position.Percent2ValueUI(serverMsg.x, serverMsg.y), serverMsg.drillFishId);
        }

        /// <summary>
        /// drill_hit is always raised. A caught fish (isCatched 1) also raises the hit event with
        /// 6001 and dies.
        /// </summary>
        void OnMsgDrillHit(object obj)
        {
            var serverMsg = (MsgDrillHit)obj;
            EventCenter.Trigger("drill_hit", serverMsg.fishId,serverMsg.isCatched);
            if (serverMsg.isCatched == 1)
            {
                EventCenter.Trigger("inner_laser_hit_fish", 3,serverMsg.seatId,6001,serverMsg.fishId,serverMsg.items,serverMsg.weaponId);
                GameView.inst.FishDie(serverMsg.fishId, 3, serverMsg.seatId, null,0,0);
            }
        }

        void OnMsgDrillOver(object obj)
        {
            var serverMsg = (MsgDrillOver)obj;
            EventCenter.Trigger("drill_over", serverMsg.seatId,serverMsg.drillFishId);
        }

        /// <summary>
        /// Raises the explosion first, clears the own drill flag, then each fish raises its event
        /// with its chip and dies.
        /// </summary>
        void OnMsgDrillExplode(object obj)
        {
            var serverMsg = (MsgDrillExplode)obj;
            var items = serverMsg.items;
            var pos = Position.Percent2ValueUI(serverMsg.x, serverMsg.y);
            EventCenter.Trigger("drill_explode", serverMsg.seatId, pos,items,serverMsg.gain,serverMsg.drillFishId);
            if (serverMsg.userId == Me.userId) Game.play.isSkillDrill = false;
            foreach (var it in items)
            {
                int fishId = it.Key;
                int chip = items[fishId];
                EventCenter.Trigger("inner_skill_explode_fish", 3, serverMsg.seatId, 6001, fishId, chip,1f,serverMsg.weaponId,true, 0);
                GameView.inst.FishDie(fishId, 3, serverMsg.seatId, null,0,0);
            }
        }

        public void InitPlayHammer()
        {
            NetCenter.Listen("drammer_get", OnMsgHammerGet);
            NetCenter.Listen("drammer_fire", OnMsgHammerExplode);
        }

        /// <summary>
        /// Skips when the fish view or the effect layer is missing.
        /// </summary>
        void OnMsgHammerGet(object obj)
        {
            var serverMsg = (MsgHammerGet)obj;
            FishView view = GameView.inst.GetFishByFishId(serverMsg.fishId);
            if (view == null || GameEffect.inst == null) return;
            GameEffect.inst.AddEffect<GameEffectHammer>("1402_hammer_effect").Init(serverMsg.seatId, serverMsg.fishId, view.fishResId);
        }

        /// <summary>
        /// Raises the burst total first, then each fish's event and death.
        /// </summary>
        void OnMsgHammerExplode(object obj)
        {
            var serverMsg = (MsgHammerFire)obj;
            var items = serverMsg.items;
            EventCenter.Trigger("hammer_burst", serverMsg.seatId, serverMsg.gain);
            foreach (var it in items)
            {
                int fishId = it.Key;

                int chip = items[fishId];
                Vector2 pos = GameView.inst.GetFishPosUI(fishId);
                EventCenter.Trigger("inner_skill_explode_fish", 3, serverMsg.seatId, 0, fishId, chip,1.6f,serverMsg.weaponId, true, 0);
                GameView.inst.FishDie(fishId, 3, serverMsg.seatId, null,0,0);
            }
        }

        public void InitPlayLanternFish()
        {
            NetCenter.Listen("boss_warning", OnMsgBossWarning);
            NetCenter.Listen("boss_clear", OnMsgBossClear);
            NetCenter.Listen("boss_start", OnMsgBossStart);
            NetCenter.Listen("killedFishes", OnMsgKilledFishes);
            NetCenter.Listen("tide_warning", OnMsgTideWarning);
            NetCenter.Listen("tide_clear", OnMsgTideClear);
            NetCenter.Listen("tide_start", OnMsgTideStart);
        }

        private void OnMsgBossWarning(object obj)
        {
            var serverMsg = (MsgBossWarning)obj;
        }

        private void OnMsgBossClear(object obj)
        {
            var serverMsg = (MsgBossClear)obj;
        }

        private void OnMsgBossStart(object obj)
        {
            var serverMsg = (MsgBossStart)obj;
        }

        /// <summary>
        /// Deletes the fish from the manager in one call, then removes each view with 1 as its
        /// second argument.
        /// </summary>
        private void OnMsgKilledFishes(object obj)
        {
            var serverMsg = (MsgKilledFishes)obj;
            var fishIds = serverMsg.fishes;
            Game.fishManager.DeleteByFishIds(fishIds.ToArray());
            for (int i = 0; i < fishIds.Count; i++)
            {
                GameView.inst.FishDie(fishIds[i], 1, 0, null, 0,0);
            }
        }

        private void OnMsgTideWarning(object obj)
        {
            var serverMsg = (MsgTideWarning)obj;
        }

        private void OnMsgTideClear(object obj)
        {
            var serverMsg = (MsgTideClear)obj;
        }

        private void OnMsgTideStart(object obj)
        {
            var serverMsg = (MsgTideStart)obj;
        }
        public void InitPlayRuLaiShenZhang()
        {
            NetCenter.Listen("rulaishenzhang_get", OnMsgRuLaiShenZhangGet);
            NetCenter.Listen("rulaishenzhang_fire", OnMsgRuLaiShenZhangExplode);
        }

        /// <summary>
        /// For the own seat, the chip reward is registered as a property event on item 101 and its
        /// id is passed to the effect. Other seats pass -1.
        /// </summary>
        void OnMsgRuLaiShenZhangGet(object obj)
        {
            MsgRuLaiShenZhangStart serverMsg = (MsgRuLaiShenZhangStart)obj;
            var effect = GameEffect.inst.AddEffect<GameEffectRuLaiShenZhang>("1409_rulaishengzhang_effect");
            int evtId = -1;
            if (serverMsg.seatId == Game.seatId)
            {
                evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(40, serverMsg.chip , 101);
            }
            effect.Init(serverMsg.seatId, serverMsg.fishId, serverMsg.rounds, serverMsg.chip, evtId);
        }

        void OnMsgRuLaiShenZhangExplode(object obj)
        {
            var serverMsg = (MsgRuLaiShenZhangFire)obj;
            var items = serverMsg.items;
            EventCenter.Trigger("rulaishenzhang_burst", items, serverMsg.seatId, serverMsg.gain,serverMsg.weaponId);
        }

        public void InitRating()
        {
            NetCenter.Listen("game_pop_tu_cao", OnMsgRatingPopup);
            NetCenter.Listen("game_tu_cao", OnMsgRatingResult);
        }

        /// <summary>
        /// Casts the source number straight to the Rating.Source enum.
        /// </summary>
        void OnMsgRatingPopup(object obj)
        {
            var serverMsg = (MsgRatingPopup)obj;
            Rating.source = (Rating.Source)serverMsg.source;
        }

        /// <summary>
        /// The own user's result shows a thanks box once while showMessageBox is set, and the flag
        /// is cleared before the box.
        /// </summary>
        void OnMsgRatingResult(object obj)
        {
            var serverMsg = (MsgRatingResult)obj;
            if (serverMsg.userId == Me.userId)
            {
                if (Rating.showMessageBox)
                {
                    Rating.showMessageBox = false;
                    MessageBox.Inst.Show("感谢您的反馈!");
                }
               
            }
        }


        public void InitRoomMatch()
        {
            NetCenter.Listen("cmtbMatch_info", OnMsgRoomMatchInfo);
            NetCenter.Listen("cmTbMatch_countDownStart", OnMsgRoomTournamentCountDown);
            NetCenter.Listen("cmTbMatch_start", OnMsgRoomTournamentStart);
            NetCenter.Listen("cmTbMatch_countDownEnd", OnMsgRoomTournamentCountDownEnd);
            NetCenter.Listen("cmTbMatch_end", OnMsgRoomTournamentEnd);
            NetCenter.Listen("cmTbMatch_score", OnMsgRoomTournamentScore);
            NetCenter.Listen("cmTbMatch_rank", OnMsgRoomTournamentRank);
            NetCenter.Listen("cmTbMatch_reward", OnMsgRoomTournamentReward);
            NetCenter.Listen("cmtb_match_info", OnMsgLobbyMatchInfo);
        }

        void OnMsgRoomMatchInfo(object msg)
        {
            var recv = (MsgRoomMatchInfo)msg;
            RoomMatch.inst.SetRoomMatchInfo(recv);
        }

        /// <summary>
        /// Raises rmatch_banner with 0 here and with 2 when the countdown ends.
        /// </summary>
        void OnMsgRoomTournamentCountDown(object obj)
        {
            MsgRoomTournamentCountDownStart recv = (MsgRoomTournamentCountDownStart)obj;
            RoomMatch.inst.SetRoomMatchCountDown(recv);
            EventCenter.Trigger("show_rmatch_ready");
            EventCenter.Trigger("rmatch_banner", 0);
            
        }

        void OnMsgRoomTournamentStart(object obj)
        {
            MsgRoomTournamentStart recv = (MsgRoomTournamentStart)obj;
            RoomMatch.inst.SetRoomMatchStart(recv);
            EventCenter.Trigger("room_match_start",1);
            EventCenter.Trigger("evt_rmatch_start_view");
        }

        void OnMsgRoomTournamentCountDownEnd(object obj)
        {
            MsgRoomTournamentCountDownEnd recv = (MsgRoomTournamentCountDownEnd)obj;
            RoomMatch.inst.SetRoomMatchCountDownEnd(recv);
            EventCenter.Trigger("rmatch_banner", 2);
        }

        /// <summary>
        /// Clears match marks and stores the end. Rank 0 only hides the rank; any other rank also
        /// raises room_match_end.
        /// </summary>
        void OnMsgRoomTournamentEnd(object obj)
        {
            MsgRoomTournamentEnd recv = (MsgRoomTournamentEnd)obj;
            GameView.inst.ClearMatchMark();
            RoomMatch.inst.SetRoomMatchEnd(recv);
            EventCenter.Trigger("evt_hide_rmatch_guide");
            if (recv.rank == 0)
            {
                EventCenter.Trigger("rmatch_hide_rank");
                return;
            }
            EventCenter.Trigger("rmatch_hide_rank");
            EventCenter.Trigger("room_match_end",recv.rank,recv.score,recv.tableRank,recv.nextTime);
        }

        void OnMsgRoomTournamentScore(object obj)
        {
            MsgRoomTournamentScore recv = (MsgRoomTournamentScore)obj;
            EventCenter.Trigger("room_match_update_score", recv.userId, recv.rank, recv.score);
        }

        void OnMsgRoomTournamentRank(object obj)
        {
            MsgRoomTournamentRank recv = (MsgRoomTournamentRank)obj;
            EventCenter.Trigger("room_match_update_rank", recv.rankList, recv.loc, recv.len);
        }

        /// <summary>
        /// Only the own user's reward is handled: code 0 shows it, 2 says it was already claimed,
        /// and others do nothing.
        /// </summary>
        void OnMsgRoomTournamentReward(object obj)
        {
            MsgRoomTournamentReward recv = (MsgRoomTournamentReward)obj;
            if (recv.userId != Me.userId) return;
            if (recv.code == 0)
            {
                List<MsgGiftItem> gift_list = recv.msgGiftItems;
                GameReward.Inst.ShowReward(gift_list);
            }
            else if (recv.code == 2)
            {
                MessageBox.Inst.Show("奖励已领取");
            }
        }

        /// <summary>
        /// leftTime is in seconds. 125 gives 2 minutes and 5 seconds, formatted as "02分:05秒".
        /// Minutes are not capped at 60, so 3700 gives "61分:40秒".
        /// </summary>
        public string FormatTime(int leftTime)
        { 
            int seconds = leftTime % 60;
            int minutes = leftTime / 60;
            string secondsText = String.Format("{0:D2}", seconds)+"秒";
            string minutesText = String.Format("{0:D2}", minutes) + "分";
            return minutesText + ":" + secondsText;
        }

        public void OnMsgLobbyMatchInfo(object msg)
        {
            var recv = (MsgLobbyMatchInfo)msg;
            Debug.Log("OnMsgLobbyMatchInfo 000000 :"+recv.info.Count);
            EventCenter.Trigger("evt_lobby_match_info",recv);
        }

        public void InitShopGift()
        {
            NetCenter.Listen("game_get_gift_store", OnMsgGiftStore);
            NetCenter.Listen("game_gift_store_free_get", OnMsgGiftStoreFreeGet);
        }

        void OnMsgGiftStore(object obj)
        {
            var msg = (MsgGiftStore)obj;
            ShopGiftData.inst.packages = msg.packages;
            EventCenter.Trigger("get_gift_store");
        }

        /// <summary>
        /// On success, shows the rewards and requests the shelves again. Any other code shows a
        /// failure box.
        /// </summary>
        void OnMsgGiftStoreFreeGet(object obj)
        {
            var msg = (MsgGiftStoreReward)obj;
            if (msg.code == 0)
            {
                GameReward.Inst.ShowReward(msg.rewards);
                NetSender.SendFishMsg("game", "get_gift_store_shelves");
                return;
            }
            MessageBox.Inst.Show("领取失败");
        }

        #region 商城

        public void InitStore()
        {
            NetCenter.Listen("game_prod_list", OnMsgProdList);
            NetCenter.Listen("store_fish_order_transaction", OnMsgOrderTransaction);
            NetCenter.Listen("store_fish_buy", OnMsgStoreFishBuy);
            NetCenter.Listen("prod_delivery", OnProductDelivery);
        }

        /// <summary>
        /// Each non-empty shop list replaces its data, and an empty list leaves the old data. The
        /// event fires either way.
        /// </summary>
        void OnMsgProdList(object obj)
        {
            var serverMsg = (MsgStoreConfigFishUpdate)obj;
            if (serverMsg.medalShopList.Count > 0)
            {
                MedalStore.inst.SetMedalShopData(serverMsg.medalShopList);
            }

            if (serverMsg.chipShopLists.Count > 0)
            {
                Store.inst.SetChipListData(serverMsg.chipShopLists);
            }

            if (serverMsg.diamondShopLists.Count > 0)
            {
                Store.inst.SetDiamondListData(serverMsg.diamondShopLists);
            }
            
            if (serverMsg.couchShopLists.Count > 0)
            {
                Store.inst.SetConchListData(serverMsg.couchShopLists);
            }
            
            EventCenter.Trigger("shop_charge_success");
        }

        /// <summary>
        /// Both stores receive every transaction reply.
        /// </summary>
        void OnMsgOrderTransaction(object obj)
        {
            var serverMsg = (MsgStoreFishOrderTransaction)obj;
            MedalStore.inst.DealOrderTransaction(serverMsg);
            Store.inst.DealOrderTransaction(serverMsg);
        }

        /// <summary>
        /// If the medal store handles it, stop here. Otherwise code 0 delivers by product id.
        /// </summary>
        void OnMsgStoreFishBuy(object obj)
        {
            var serverMsg = (MsgStoreFishBuy)obj;
            var succ = MedalStore.inst.DealStoreHuanqu(serverMsg);
            //会播购买成功消息
            if (succ)
                return;
            if (serverMsg.code == 0)
            {
                OnProductHandleContent2(serverMsg.content2,serverMsg.prodId,serverMsg.chip,serverMsg.artifactAddition);
            }
        }

        /// <summary>
        /// Error replies stop here. On delivery, content handling runs first, then StoreEx.
        /// </summary>
        public void OnProductDelivery(object msg)
        {
            var serverMsg = (MsgProductDelivery)msg;
            if (serverMsg.isError)
            {
                Debug.Log("OnProductDelivery Error");
                return;
            }

            var prdId = serverMsg.prodId;
            OnProductHandleContent2(serverMsg.content2, prdId, serverMsg.chip, serverMsg.artifactAddition);
            StoreEx.inst.OnDelivery(prdId);
        }

        /// <summary>
        /// Handles a delivered product by id. Each group of ids shows its own message or reward
        /// view, adjusts local currency, requests fresh data, or raises its own event. Unknown ids
        /// match no case, and evt_vip_info_change fires for every id.
        /// </summary>
        public void OnProductHandleContent2(Dictionary<string, int> rewards, string proId, int chip, MsgArtifactAddition artifactAddition)
        {
            switch (proId)
            {
                case "TY28_MEMBER":
                case "TY28_TEXMEMBER28":
                case "TY30_MEMBER":
                case "TY28_TEXMEMBER30":
                    string str;
                    // Up to 30 remaining days shows the new-card text; more shows the renewal
                    // text.
                    if (Me.monthMemRemainDays <= 30)
                        str = "恭喜您成为贵族月卡用户，您获得了" + chip + "金币和贵族特权，详情请查看贵族月卡。";
                    else
                        str = "贵族月卡续费成功，您获得了" + chip + "金币和贵族特权，详情请查看贵族月卡。";
                    //此处代码有耦合，贵族月卡购买成功后 直接走打开月卡的流程
                    EventCenter.Post("noble_gift_buy");
                    HandlerPlayerProperty.inst.AddGold(chip);
                    // The callback opens the member reward popup only if check-in is possible and
                    // no room is joined.
                    MessageBox.Inst.Show(() =>
                    {
                        if (Me.monthMemCanCheckin && Game.roomId <= 0)
                        {
                            Popup.Show("ui_shop", "member_reward");
                        }
                    }, str);
                    break;
                case "TY28T000601":
                case "TY28T001201":
                case "TY28T003001":
                case "TY28T009801":
                case "TY28T019801":
                case "TY28T032801":
                case "TY28T064801":
                    #region 处理元宝充值
                    // Top-up: refreshes the store config, shows the chip and diamond message, and
                    // adds the conch amount. TryGetValue leaves conch at 0 when the key is
                    // missing.
                    NetSender.RequestStoreConfig();
                    DeliveryChipDiamondMsgbox(rewards);
                    rewards.TryGetValue("conch", out int conch);
                    HandlerPlayerProperty.inst.AddConch(conch);
                    #endregion
                    break;
                case "TY28GUF0198001":
                case "TY28TEXGUF0198001":
                    #region 成长基金
                    MessageBox.Inst.Show("成长基金购买完成");
                    // Requests the fund list through the channel that matches the scene, then
                    // marks the fund unlocked locally.
                    if (Game.playing)
                    {
                        NetSender.SendTableMsg("table_call2", "grow_up_fund_list");
                    }
                    else
                    {
                        NetSender.SendFishMsg("game", "grow_up_fund_list");
                    }
                    ActivityGrowthBigGift.inst.isUnlock = true;
                    EventCenter.Trigger("evt_buy_grow_up_sucess");
                    #endregion
                    break;
                case "TY28P000610102":
                case "TY28TEXP000610102":
                    {
                        #region  招财进宝（新）
                        Store.inst.isPenny = 1;
                        GameReward.Inst.ShowReward(GetRewardDict(rewards), artifactAddition);
                        EventCenter.Trigger("penny_charge_success");
                        #endregion
                        break;
                    }
                case "TY28P000610105":
                    {
                        #region 存金罐
                        if (!rewards.TryGetValue("chip", out int chip1))
                        {
                            chip1 = 0;
                        }
                        MessageBox.Inst.Show("招财进宝购买成功");
                        #endregion
                        break;
                    }
                case "TY28TEXC0006001":
                case "TY28TEXC0012001":
                case "TY28TEXC0030001":
                case "TY28TEXC0098001":
                case "TY28TEXC0198001":
                case "TY28TEXC0328001":
                case "TY28TEXC0648001":
                    #region 贵族尊享礼包兑换完成+配置重新拉去
                    // These packs show the message, refresh the config and subtract the configured
                    // product price from conch locally.
                    DeliveryChipDiamondMsgbox(rewards);
                    NetSender.RequestStoreConfig();
                    HandlerPlayerProperty.inst.SubtractConch(Config.GetProduct(proId).price);
                    #endregion
                    break;

                case "TY28TEXD0006001":
                case "TY28TEXD0012001":
                case "TY28TEXD0030001":
                case "TY28TEXD0098001":
                case "TY28TEXD0198001":
                case "TY28TEXD0328001":
                case "TY28TEXD0648001":
                    #region 炮台礼包兑换完成
                    DeliveryChipDiamondMsgbox(rewards);
                    NetSender.RequestStoreConfig();
                    HandlerPlayerProperty.inst.SubtractConch(Config.GetProduct(proId).price);
                    #endregion
                    break;
                case "TY28GIFTSTORE12101":
                case "TY28GIFTSTORE12202":
                case "TY28GIFTSTORE12203":
                case "TY28GIFTSTORE12204":
                case "TY28GIFTSTORE12205":
                case "TY28GIFTSTORE12206":
                case "TY28GIFTSTORE12207":
                case "TY28GIFTSTORE12208":
                case "TY28GIFTSTORE12209":
                case "TY28TEXGIFTSTORE12101":
                case "TY28TEXGIFTSTORE12202":
                case "TY28TEXGIFTSTORE12203":
                case "TY28TEXGIFTSTORE12204":
                case "TY28TEXGIFTSTORE12205":
                case "TY28TEXGIFTSTORE12206":
                case "TY28TEXGIFTSTORE12207":
                case "TY28TEXGIFTSTORE12208":
                case "TY28TEXGIFTSTORE12209":
                    #region 礼包商店
                    GameReward.Inst.ShowReward(GetRewardDict(rewards));
                    NetSender.SendFishMsg("game", "get_gift_store_shelves");
                    #endregion
                    break;
                case "TY28BKRPTEX01":
                case "TY28BKRPTEX02":
                case "TY28BKRPTEX03":
                case "TY28BKRPTEX04":
                case "TY28BKRPTEX05":
                case "TY28BKRPTEX06":
                case "TY28BKRPTEX07":
                    #region 破产优惠礼包
                    // Whichever dole gift has this product id becomes buyGift. gift1 is compared
                    // first, so it is expected to be present.
                    if (proId == DoleData.inst.info.gift1.prodId)
                    {
                        DoleData.inst.buyGift = DoleData.inst.info.gift1;
                    }
                    else
                    {
                        DoleData.inst.buyGift = DoleData.inst.info.gift2;
                    }
                    EventCenter.Trigger("dole_buy", proId);
                    #endregion
                    break;
                case "TY28WS009810001":
                case "TY28WS019810001":
                case "TY28WS032810001":
                case "TY28WS064810001":
                case "TY28WH009810001":
                case "TY28WH019810001":
                case "TY28WH032810001":
                case "TY28WH064810001":
                case "TY28WO009810001":
                case "TY28WO019810001":
                case "TY28WO032810001":
                case "TY28WO064810001":
                    #region 炮台破产礼包
                    EventCenter.Trigger("weapon_gift_buy", proId);
                    #endregion
                    break;
                case "TY28PG006010001":
                case "TY28PG012010001":
                case "TY28PG030010001":
                case "TY28PG098010001":
                case "TY28PG198010001":
                case "TY28PG328010001":
                case "TY28PG648010001":
                    #region 珍珠破产礼包
                    EventCenter.Trigger("ZHENZHU_BANKRUPT_BUY_SUCCESS", artifactAddition, GetRewardDict(rewards));
                    #endregion
                    break;
            }
            EventCenter.Trigger("evt_vip_info_change");
        }

        //把服务器的奖励信息转换为客户端的奖励列表

        public static List<MsgGiftItem> GetRewardDict(Dictionary<string, int> rewards)
        {
            // Converts each reward name and count. Id 3089 is skipped, and unknown names give id 0
            // but are kept. For example, {"chip": 500, "item:13106": 2} gives (101, 500) and
            // (3106, 2).
            List<MsgGiftItem> msgGiftItems = new List<MsgGiftItem>();
            foreach (var reward in rewards)
            {
                int count = reward.Value;
                int id = GetItemIdInClient(reward.Key);
                if (id == 3089) {
                    continue;
                }
                MsgGiftItem gift = new MsgGiftItem(id, count);
                msgGiftItems.Add(gift);
            }
            return msgGiftItems;
        }

        /// <summary>
        /// Currency names map to fixed ids with or without the user: prefix. For item: names, the
        /// part after the first colon drops its first character and keeps the next four, so
        /// "item:13106" gives 3106. That part therefore needs at least five characters. Anything
        /// else returns 0.
        /// </summary>
        public static int GetItemIdInClient(string itemName)
        {
            if (itemName.Equals("user:diamond") || itemName.Equals("diamond"))
                return 102;
            else if (itemName.Equals("user:chip") || itemName.Equals("chip"))
                return 101;
            else if (itemName.Equals("user:medal") || itemName.Equals("medal") || itemName.Equals("user:coupon") || itemName.Equals("coupon"))
                return 103;
            else if (itemName.Equals("user:conch") || itemName.Equals("conch"))
                return 108;
            else if (itemName.StartsWith("item:", StringComparison.Ordinal))
                return int.Parse(itemName.Split(':')[1].Substring(1, 4));
            else
                return 0;
        }

        /// <summary>
        /// Missing keys count as 0. The message depends on which of chip and diamond are 0, and a
        /// nonzero conch replaces it with the conch message; for example, chip 500 and diamond 0
        /// show the chip message. Chip and diamond are added locally. The reward list is shown only
        /// when the dictionary has more than one entry.
        /// </summary>
        public void DeliveryChipDiamondMsgbox(Dictionary<string, int> content)
        {
            int chip;
            if (!content.TryGetValue("chip", out chip))
            {
                chip = 0;
            }
            int diamond;
            if (!content.TryGetValue("diamond", out diamond))
            {
                diamond = 0;
            }
            int conch;
            if (!content.TryGetValue("conch", out conch))
            {
                conch = 0;
            }

            string str = "";

            if (chip == 0 && diamond == 0 && conch == 0)
            {
                str = "充值成功，您的豪气照亮了整个游戏!";
            }
            else if (chip == 0)
            {
                str = "充值成功,获得" + diamond + "钻石，您的豪气照亮了整个游戏!";
            }
            else if (diamond == 0)
            {
                str = "充值成功,获得" + chip + "金币，您的豪气照亮了整个游戏!";
            }
            else
            {
                str = "充值成功,获得" + chip + "金币和" + diamond + "钻石，您的豪气照亮了整个游戏!";
            }

            if (conch != 0)
            {
                str = "充值成功,获得" + conch + "点券，您的豪气照亮了整个游戏!";
            }
            HandlerPlayerProperty.inst.AddGold(chip);
            HandlerPlayerProperty.inst.AddDiamond(diamond);
            MessageBox.Inst.Show(str);
            if (content.Count > 1)
            {
                GameReward.Inst.ShowReward(GetRewardDict(content));
            }
        }
        #endregion

        public void InitTreasure()
        {
            NetCenter.Listen("cmptt_task_ready", OnMsgTreasureTaskReady);
            NetCenter.Listen("cmptt_task_finish", OnMsgTreasureTaskFinish);
            NetCenter.Listen("cmptt_task_start", OnMsgTreasureTaskStart);
            NetCenter.Listen("cmptt_task_rank", OnMsgTreasureTaskRank);
        }

        /// <summary>
        /// Ready sets inTreasureTask and finish clears it. All four treasure handlers forward the
        /// reply on the treasure event.
        /// </summary>
        private void OnMsgTreasureTaskReady(object obj)
        {
            TreasureTask.inTreasureTask = true;
            var recv = (MsgTreasureTask)obj;
            EventCenter.Trigger("treasure",recv);
        }

        private void OnMsgTreasureTaskFinish(object obj)
        {
            var recv = (MsgTreasureTask)obj;
            TreasureTask.inTreasureTask = false;
            EventCenter.Trigger("treasure", recv);
        }

        private void OnMsgTreasureTaskStart(object obj)
        {
            var recv = (MsgTreasureTask)obj;
            EventCenter.Trigger("treasure", recv);
        }

        private void OnMsgTreasureTaskRank(object obj)
        {
            var recv = (MsgTreasureTask)obj;
            EventCenter.Trigger("treasure", recv);
        }

        /// <summary>
        /// Only reads NewbieTaskModel.inst and registers no listener.
        /// </summary>
        public void InitNewBieTask()
        {
            var newBieTask = NewbieTaskModel.inst;
        }
        /// <summary>
        /// Starts at 1 and is replaced by the first fortune boss update.
        /// </summary>
        public int godOfWealthLevel = 1;

        /// <summary>
        /// Single shared instance, created by the class's static field initialiser.
        /// </summary>
        public static Handler inst = new Handler();
    }
}
