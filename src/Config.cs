/*
 * Loads the game's static configuration tables into memory and serves them through static lookups.
 * Init builds a fresh Config, assigns it to the shared static inst, then calls one Load method per
 * table. Each loader reads a tab-separated text asset through LoadRawTable, or for the public
 * settings a JSON file through LoadJsonFile, parses every row into a nested record class and adds
 * it to that table's dictionary. Every lookup except GetItemId reads from inst, so it sees data
 * only after Init has run. Most lookups answer an absent key with null, 0 or an empty string
 * instead of throwing. Some helpers go further: they pick a numbered field by a string name or a
 * rank, or pass a stored language key through Str.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Fish
{
    /// <summary>
    /// Holds one dictionary per table. The only instance in use is the static inst, which Init
    /// replaces as a whole, so a lookup made before Init sees the empty instance built by the field
    /// initializer.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Each int-keyed table dictionary here except arenaReward is keyed by the first column of
        /// its table after int.Parse. Its Load method fills it once, right after Init creates the
        /// instance, and nothing shown removes entries afterwards.
        /// </summary>
        private Dictionary<int, Weapon> weapons = new Dictionary<int, Weapon>();
        private Dictionary<int, WeaponUnlock> weaponUnlocks = new Dictionary<int, WeaponUnlock>();
        private Dictionary<int, WeaponForge> weaponForges = new Dictionary<int, WeaponForge>();
        private Dictionary<int, UserLvel> userLvels = new Dictionary<int, UserLvel>();
        private Dictionary<int, Fish> fishes = new Dictionary<int, Fish>();
        private Dictionary<int, FishFrame> fishFrames = new Dictionary<int, FishFrame>();
        private Dictionary<int, Item> items = new Dictionary<int, Item>();
        private Dictionary<int, Skill> skills = new Dictionary<int, Skill>();
        /// <summary>
        /// Keyed by the raw first cell of ct_store with no int parsing, so product ids must match
        /// exactly, including case.
        /// </summary>
        private Dictionary<string, ProductConf> products = new Dictionary<string, ProductConf>();
        private Dictionary<int, UserName> userNames = new Dictionary<int, UserName>();
        private Dictionary<int, TreasureTaskConfig> treasureTaskConfig = new Dictionary<int, TreasureTaskConfig>();
        private Dictionary<int, ConfigMatchTask> matchTask = new Dictionary<int, ConfigMatchTask>();
        private Dictionary<int, ConfigExperssion> experssion = new Dictionary<int, ConfigExperssion>();
        private Dictionary<int, DuanWuTask> DuanWuTasks = new Dictionary<int, DuanWuTask>();
        private Dictionary<int, DailyQuest> DailyQuests = new Dictionary<int, DailyQuest>();
        private Dictionary<int, DailyQuestLucky> DailyQuestLuckys = new Dictionary<int, DailyQuestLucky>();
        private Dictionary<int, DailyQuestReward> DailyQuestRewards = new Dictionary<int, DailyQuestReward>();
        private Dictionary<int, NewShare> NewShares = new Dictionary<int, NewShare>();
        private Dictionary<int, RebateTask> rebateTasks = new Dictionary<int, RebateTask>();
        private Dictionary<int, MerryChristmas> DictMerryChristmas = new Dictionary<int, MerryChristmas>();
        private Dictionary<int, MerryChristmasRanking> DictMerryChristmasRanking = new Dictionary<int, MerryChristmasRanking>();
        private Dictionary<int, MerryChristmasTask> DictMerryChristmasTask = new Dictionary<int, MerryChristmasTask>();
        private Dictionary<int, MerryChristmasTips> DictMerryChristmasTips = new Dictionary<int, MerryChristmasTips>();
        private Dictionary<int, BigMonsterReward> bigMonsterRewards = new Dictionary<int, BigMonsterReward>();
        private Dictionary<int, ConfigShop> storeConfigs = new Dictionary<int, ConfigShop>();
        private Dictionary<int, ConfigRoomTournament> roomTournaments = new Dictionary<int, ConfigRoomTournament>();
        private Dictionary<int, ConfigRoomTournamentReward> roomTournamentRewards = new Dictionary<int, ConfigRoomTournamentReward>();
        private Dictionary<int, ConfigCompetition> competition = new Dictionary<int, ConfigCompetition>();
        /// <summary>
        /// Keyed by 0-based load position, not by rank. LoadCompetitionReward numbers rows 0, 1, 2
        /// and so on in the order it enumerates them, and the rank is stored inside each record.
        /// </summary>
        private Dictionary<int, ConfigCompetitionReward> arenaReward = new Dictionary<int, ConfigCompetitionReward>();
        /// <summary>
        /// Maps a language key to its string_zhcn text; Str reads from here.
        /// </summary>
        private Dictionary<string, string> strs = new Dictionary<string, string>();
        /// <summary>
        /// Maps a language key to its string_en text; StrTrans reads from here.
        /// </summary>
        private Dictionary<string, string> strs_trans = new Dictionary<string, string>();
		/// <summary>
		/// Keyed by the raw first cell of ct_scene, which is also copied into FishFarm_Name.
		/// </summary>
		private Dictionary<string, ConfigScene> scene = new Dictionary<string, ConfigScene>();
        private Dictionary<int, ConfigMiniGame1> miniGames1 = new Dictionary<int, ConfigMiniGame1>();
        private Dictionary<int, ConfigMiniGame2> miniGames2 = new Dictionary<int, ConfigMiniGame2>();
        private Dictionary<int, NewbieTaskConfig> newbieTaskConfig = new Dictionary<int, NewbieTaskConfig>();
        private Dictionary<int, Lottery> lotterys = new Dictionary<int, Lottery>();
        private Dictionary<int, LotteryUnion> lotteryUnions = new Dictionary<int, LotteryUnion>();
        private Dictionary<int, MoneyTree> moneyTree = new Dictionary<int, MoneyTree>();
        private Dictionary<int, ConfigCardSys> configCardSys = new Dictionary<int, ConfigCardSys>();
        private Dictionary<int, ConfigCardSysInfo> configCardSysInfo = new Dictionary<int, ConfigCardSysInfo>();
        private Dictionary<int, ConfigBossEffect> configBossEffectDic = new Dictionary<int, ConfigBossEffect>();
        //宝匣
        private Dictionary<int, ConfigWing> configWingsDic = new Dictionary<int, ConfigWing>();
        //炮台
        private Dictionary<int, Cannon> cannons = new Dictionary<int, Cannon>();
        //锻造
        private Dictionary<int, Forge> forges = new Dictionary<int, Forge>();
        //大富翁
        private Dictionary<int, ConfigMonopoly> configMonopolyDic = new Dictionary<int, ConfigMonopoly>();

        /// <summary>
        /// One row of ct_cardsys_info. season_ver comes from the first column and is the lookup key
        /// for GetCardSysInfo.
        /// </summary>
        public class ConfigCardSysInfo
        {
            //点券卡赛季信息
            public int season_ver;

            public int groups_num;

            public int season_reward;

            public int type;

        }


        /// <summary>
        /// One row of ct_cardsys. card_id is the first column and the key; the icon, name and
        /// description cells are kept as text.
        /// </summary>
        public class ConfigCardSys
        {
            //点券卡信息
            public int card_id;

            public int card_star;

            public int card_type;

            public string card_icon;

            public string card_name;

            public string card_description;
        }

        /// <summary>
        /// One row of ct_boss_base_effect. The three timing values are floats parsed with
        /// InvariantCulture; the four prefab fields hold the raw cell text.
        /// </summary>
        public class ConfigBossEffect
        {
            /// <summary>
            /// Taken from the table's first column, so it is both the key and the fish resource id
            /// that GetConfigBossEffect is called with.
            /// </summary>
            public int fishId;
            public float roundTime;
            public float explodeTime;
            public float explodeFishDieDelayTime;
            public string effectPrefab;
            public string explodePrefab;
            public string carrierPrefab;
            public string carrierBallPrefab;
        }

        /// <summary>
        /// One row of ct_big_monster_ranking. It has three reward slots, each made of a type, an
        /// icon and a number, and rank is the first column.
        /// </summary>
        public class BigMonsterReward
        {
            public int rank;

            public int reward_type_1;

            public string reward_icon_1;

            public int reward_number_1;

            public int reward_type_2;

            public string reward_icon_2;

            public int reward_number_2;

            public int reward_type_3;

            public string reward_icon_3;

            public int reward_number_3;

        }

        //活动幸运转盘 
        private Dictionary<int, ConfigTurnTable> turnTable = new Dictionary<int, ConfigTurnTable>();
        /// <summary>
        /// One row of ct_lucky_turntable, keyed by position_id.
        /// </summary>
        public class ConfigTurnTable
        {
            public int position_id;

            /// <summary>
            /// Kept as the raw cell text, unlike the integer item ids in most other tables here.
            /// </summary>
            public string item_id;

            public int number;

            public int probability;

            public int cycle_upper_limit;

            public string icon;
        }
        //活动任务1
        public class ConfigMatchTask
        {
            public int quest_id;

            public int quest_lvl;

            public int quest_scene;

            public int quest_time;

            public int target1;

            public int number1;

            public string target1_icon;

            public int target2;

            public int number2;

            public string target2_icon;

            public int target3;

            public int number3;

            public string target3_icon;

            public int reward;
        }

        //活动表情
        public class ConfigExperssion
        {
            public int expression_id;

            public int expression_type;

            public int increase_othercharm;

            public int increase_owncharm;

            public int expression_cost;

            public string expression_icon;

            public string expression_text;
        }

        //端午挑战关卡
        public class DuanWuTask
        {
            public int task_id;

            public string task_description;

            public int task_viplimit;

            public int task_goal;

            public int task_weaponlvl;

            public int reward;

            public int reward_number;

            public string reward_icon;
        }

        //每日任务
        public class DailyQuest
        {
            public int quest_id;

            public string quest_description;

            public int quest_activevalue;

            public int quest_goal;

            public int quest_available;

            public string quest_icon;

            //活跃值
            public int active_value;
        }


        /// <summary>
        /// One row of ct_dailyquest_lucky, keyed by position_id. icon_scale is parsed as an
        /// invariant-culture float.
        /// </summary>
        public class DailyQuestLucky
        {
            public int position_id;

            public int item_id;

            public int number;

            public int probability;

            public float icon_scale;

            public string icon;
        }

        /// <summary>
        /// One row of ct_dailyquest_reward, keyed by reward_lvl. It has two reward slots of type,
        /// number and icon.
        /// </summary>
        public class DailyQuestReward
        {
            public int reward_lvl;

            public int active_value;

            public int reward1_type;

            public int reward1_number;

            public string reward1_icon;

            public int reward2_type;

            public int reward2_number;

            public string reward2_icon;

        }

        /// <summary>
        /// One row of ct_newshare, keyed by day_id.
        /// </summary>
        public class NewShare
        {
            public int day_id;

            public int gift_id;

            public int number;
            
            public int item_id;
    
            public string icon;
    
            public string item_describe;
        }

        // 万人返现任务
        public class RebateTask
        {
            public int id;

            public int accumulative_amount;

            public string reward1_type;

            public string reward2_type;

            public string reward3_type;

            public int reward1_number;

            public int reward2_number;

            public int reward3_number;

            public string reward1_icon;

            public string reward2_icon;

            public string reward3_icon;

            public string tips1;

            public string tips2;

            public string tips3;
        }


        // 圣诞节活动
        public class MerryChristmas
        {
            public int position_id;
            public int item_id_1;
            public int number_1;
            public int egg_lv_1;
            public string icon_1;
            public int gold;
            public float icon_scale;
        }


        // 圣诞节排行榜
        public class MerryChristmasRanking
        {
            public int rank;

            public int reward_type_1;
            public string reward_icon_1;
            public int reward_number_1;
        }

        // 圣诞节任务
        public class MerryChristmasTask
        {
            public int task_id;
            public string task_description;
            public int task_viplimit;
            public int task_goal;
            public int task_weaponlvl;
            public int reward;
            public int reward_number;
            public string reward_icon;

        }

        //圣诞节文本
        public class MerryChristmasTips
        {
            public int position_id;
            public string title;
            public string description;
        }


        /// <summary>
        /// 商城购买配置
        /// </summary>
        public class ConfigShop
        {
            /// <summary>
            /// goods_id is the first column of ct_shop and the storeConfigs key. GetInnerId filters
            /// on shop_type and number.
            /// </summary>
            public int goods_id;
            public int shop_type;
            public string goods_icon;
            public int price;
            public int goods_type;
            public int number;
        }

        /// <summary>
        /// 房间锦标赛配置
        /// </summary>
        public class ConfigRoomTournament
        {
            /// <summary>
            /// One row of ct_timematch. match_lvl links a match to its reward row in
            /// ct_timematch_reward.
            /// </summary>
            public int match_id;
            public int match_lvl;
            public int target1;
            public int target2;
            public int target3;
            public string target1_icon;
            public string target2_icon;
            public string target3_icon;
            /// <summary>
            /// The three target scores are kept as text; the loader does not parse them.
            /// </summary>
            public string target1_score;
            public string target2_score;
            public string target3_score;
        }
        /// <summary>
        /// 房间锦标赛奖励配置
        /// </summary>
        public class ConfigRoomTournamentReward
        {
            /// <summary>
            /// The first column of ct_timematch_reward and the lookup key for every room tournament
            /// reward helper.
            /// </summary>
            public int match_lvl;
            public int tableno1_type;
            public int tableno1_number;
            /// <summary>
            /// Description fields are language keys; the Des helpers pass them through Str before
            /// returning them.
            /// </summary>
            public string tableno1_description;
            public int rank1reward_type;
            public int rank1reward_number;
            public string rank1reward_description;
            public int rank2reward_type;
            public int rank2reward_number;
            public string rank2reward_description;
            public int rank3reward_type;
            public int rank3reward_number;
            public string rank3reward_description;
            public int rank4reward_type;
            public int rank4reward_number;
            public string rank4reward_description;
            public int rank5reward_type;
            public int rank5reward_number;
            public string rank5reward_description;
            public int rank6reward_type;
            public int rank6reward_number;
            public string rank6reward_description;
            public int rank7reward_type;
            public int rank7reward_number;
            public string rank7reward_description;
            public int rank8reward_type;
            public int rank8reward_number;
            public string rank8reward_description;
            public int rank9reward_type;
            public int rank9reward_number;
            public string rank9reward_description;
            public int rank10reward_type;
            public int rank10reward_number;
            public string rank10reward_description;
        }
        /// <summary>
        /// 锦标赛配置
        /// </summary>
        public class ConfigCompetition
        {
            /// <summary>
            /// One row of ct_competition, keyed by competition_id.
            /// </summary>
            public int competition_id;
            public int competition_type;
            /// <summary>
            /// Start, end and sign-up times stay as the raw cell text; nothing here parses them as
            /// dates.
            /// </summary>
            public string competition_starttime;
            public string competition_endtime;
            public string competition_signuptime;
            public int competition_ticket;
            public int competition_length;
            public int competition_bullet_number;
            public int dailygoal_1;
            public int reward_1_type;
            public int reward_1_number;
            public int dailygoal_2;
            public int reward_2_type;
            public int reward_2_number;
        }
        /// <summary>
        /// 锦标赛奖励配置
        /// </summary>
        public class ConfigCompetitionReward
        {
            /// <summary>
            /// Filled from the first column, but the record is stored under its 0-based load
            /// position, not under this rank.
            /// </summary>
            public int rank;
            public int reward_type;
            public int reward_number;
        }

        public class ConfigScene
        {
            /// <summary>
            /// One row of ct_scene. The three integers are parsed with int.Parse; the farm name is
            /// the row key.
            /// </summary>
            public int Min_Bet;
            public int Max_LVL;
            public int Min_Gold;

            public string FishFarm_Name;
            public string Unlock_Description;
            public string BGM;
           
        }

        public class ConfigMiniGame1
        {
            /// <summary>
            /// One row of ct_mini_game1, keyed by game_lvl. Its headers are Min_Gold and
            /// Unlock_weapon.
            /// </summary>
            public int game_lvl;
            public int min_gold;
            public int unlock_weapon;
        }

        public class ConfigMiniGame2
        {
            /// <summary>
            /// One row of ct_mini_game2, keyed by game_lvl. Its headers are min_gold and
            /// unlock_weapon, in lowercase.
            /// </summary>
            public int game_lvl;
            public int min_gold;
            public int unlock_weapon;
        }

        public class NewbieTaskConfig
        {
            /// <summary>
            /// One row of ct_newbie_task. target stays text while number, reward and reward_number
            /// are integers.
            /// </summary>
            public int quest_id;
            public string target;
            public int number;
            public int reward;
            public int reward_number;
            public string reward_icon;
        }

        public class Item
        {
            /// <summary>
            /// One row of ct_item, keyed by itemId. skill_id, max_number, item_name,
            /// item_description and big_icon map to the camel-case fields here.
            /// </summary>
            public int itemId;
            public int skillId;
            /// <summary>
            /// 对应价值
            /// </summary>
            public int value;
            public int maxNumber;
            public int price;
            public string icon;
            public string bigIcon;
            public string itemName;
            public string itemDesc;
            /// <summary>
            /// Comma-separated actions cell split into pieces. An empty cell gives a zero-length
            /// array rather than one empty entry.
            /// </summary>
            public string[] actions;
            public int trade_limit;
            public int serve_id;
            public int light_effect;
            public int light_effect2;
        }
        public class TreasureTaskConfig
        {
            /// <summary>
            /// One row of ct_treasure_task, keyed by task_id. It has three target and number pairs
            /// and a single reward id.
            /// </summary>
            public int task_id;
            public int task_lv;
            public int task_scene;
            public int task_time;
            public int target1;
            public int number1;
            public int target2;
            public int number2;
            public int target3;
            public int number3;
            public int reward;
        }

        public class MoneyTree
        {
            /// <summary>
            /// One row of ct_pocket_shop, keyed by position_id.
            /// </summary>
            public int position_id;
            public int item_id;
            public int number;
            public int work_integral;
        }

        public class ConfigMonopoly
        {
            /// <summary>
            /// One row of ct_monopoly, keyed by missionId. Every other field is the raw text of its
            /// cell.
            /// </summary>
            public int missionId;
            public string map;
            public string bg;
            public string level_image;
            public string level_title;
            public string transfer_left_image;
            public string transfer_right_image;
            public string gift_image;
            public string level_item_title_image;
        }

        public class Skill
        {
            /// <summary>
            /// One row of ct_skill, keyed by skillId. The cool_down column feeds cooldown and
            /// used_weapon feeds weaponId.
            /// </summary>
            public int skillId;

            public int duration;

            public int cooldown;

            public int cost;

            public int weaponId;
        }

        public class ProductConf
        {
            /// <summary>
            /// These initial values are overwritten by LoadProducts for every loaded row. They only
            /// show on a ProductConf created elsewhere.
            /// </summary>
            public string id = "";
            public string displayName = "";
            public int prodType = 1;
            public int price;
        }

        public class UserLvel
        {
            /// <summary>
            /// One row of ct_user_level, keyed by level.
            /// </summary>
            public int level;
            public int exp;
            public int total_exp;
            public int upgrade_reward;
        }

        public class Forge
        {
            /// <summary>
            /// One row of ct_weapon_upgrade, keyed by current_weapon. This is a different table
            /// from ct_weapon_forge, which fills WeaponForge.
            /// </summary>
            public int current_weapon;
            public int weapon_unlock;
            public int weapon_lvl;
            public int diamond;
            public int purplecrystal;
            public int bluecrystal;
            public int yellowcrystal;
            public int redcrystal;
            public int rawcrystal;
            public int eldstone;
            public int score_multiple;
        }
        public class UserName
        {
            /// <summary>
            /// One row of ct_user_name, keyed by id, with three text columns.
            /// </summary>
            public int id;
            public string random1;
            public string random2;
            public string random3;
        }

        public class Weapon
        {
            /// <summary>
            /// One row of ct_weapon, keyed by weaponId. cool_down is read as an invariant-culture
            /// float; the other numbers are integers.
            /// </summary>
            public int weaponId;
            public int weaponCost;
            public int multiple;
            public float cooldown;
            public int bulletSpeed;
            public string weaponName;
            public int addition;
        }
        public class WeaponUnlock
        {
            public int weaponId;
            /// <summary>
            /// Filled from the weapon_unlock column of ct_weapon_unlock.
            /// </summary>
            public int nextWeaponId;
            public int unlockCost;
            public int unlockAward;
        }
        public class Cannon
        {
            /// <summary>
            /// One row of ct_paotai, keyed by crg_id. item_id and time_limit are the only parsed
            /// numbers.
            /// </summary>
            public int crg_id;
            public string weapon_icon;
            public string weapon_key;
            public string weapon2_key;
            public int item_id;
            public int time_limit;
            public string name;
            public string obtain;
            public string fire_audio;
            public string fury_audio;
            public string fire_bullet;
            public string fury_bullet;
            public string fire_bullet_node;
            public string fury_bullet_node;
        }

        public class WeaponForge
        {
            /// <summary>
            /// One row of ct_weapon_forge, keyed by weaponId. The score_multiple column feeds
            /// scoreMultiple.
            /// </summary>
            public int weaponId;
            public int multiple;
            public int rate;
            public int diamond;
            public int purple;
            public int blue;
            public int yellow;
            public int red;
            public int raw;
            public int scoreMultiple;
        }
        public class Fish
        {
            /// <summary>
            /// One row of ct_fish, keyed by fishResId. fishValue comes from the value column.
            /// </summary>
            public int fishResId;
            public string fishName;
            public int fishType;
            public int score;
            public float fishValue;
            /// <summary>
            /// moneyEffect, dieEffect and scoreMultiples are parsed from the comma-separated
            /// coin_effect, death_effect and float_score columns.
            /// </summary>
            public int[] moneyEffect;
            public int[] dieEffect;
            public int[] scoreMultiples;
            public float priority;
        }
        public class FishFrame
        {
            /// <summary>
            /// One row of ct_fish_frame. The two frame lists are comma-separated integers and the
            /// delays are invariant-culture floats.
            /// </summary>
            public int fishResId;
            public int[] normalFrames;
            public float normalDelay;
            public float fastDelay;
            public int[] catchFrames;
            public float catchDelay;
        }

        public class Lottery
        {
            /// <summary>
            /// One row of ct_lottery, keyed by lotteryId. Prizes sit in six numbered groups of id,
            /// icon and count.
            /// </summary>
            public int lotteryId;
            /// <summary>
            /// Filled from the threshold_value column by LoadLottery.
            /// </summary>
            public int threshold;
            public int lottery_id;
            public int threshold_value;
            public int prize1;
            public int prize2;
            public int prize3;
            public int prize4;
            public int prize5;
            public int prize6;
            public string prize1_icon;
            public string prize2_icon;
            public string prize3_icon;
            public string prize4_icon;
            public string prize5_icon;
            public string prize6_icon;
            public int prize1_number;
            public int prize2_number;
            public int prize3_number;
            public int prize4_number;
            public int prize5_number;
            public int prize6_number;
        }

        public class LotteryUnion
        {
            /// <summary>
            /// Same layout as Lottery but loaded from ct_lottery_union into its own dictionary.
            /// </summary>
            public int lotteryId;
            public int threshold;
            public int lottery_id;
            public int threshold_value;
            public int prize1;
            public int prize2;
            public int prize3;
            public int prize4;
            public int prize5;
            public int prize6;
            public string prize1_icon;
            public string prize2_icon;
            public string prize3_icon;
            public string prize4_icon;
            public string prize5_icon;
            public string prize6_icon;
            public int prize1_number;
            public int prize2_number;
            public int prize3_number;
            public int prize4_number;
            public int prize5_number;
            public int prize6_number;
        }

        //宝匣
        public class ConfigWing
        {
            /// <summary>
            /// One row of ct_wing, keyed by wingId. ui_scale is an invariant-culture float, and
            /// skillSwitch and permanent are integers.
            /// </summary>
            public int wingId;
            public string wingIcon;
            public string name;
            public string namePicture;
            public string skillDescribe;
            public int skillSwitch;
            public int permanent;
            public string wingPicture;
            public string wingSpine;
            public string obtain;
            public float ui_scale;
        }

        /// <summary>
        /// Rebuilds every table from scratch. inst is pointed at the new, empty Config before any
        /// loader runs. If one loader throws, because of a missing column, an unparsable number or
        /// two keys that parse to the same int, Init stops with inst partly filled and the later
        /// tables empty. No loader reads another table's dictionary, so the order of the calls only
        /// decides which failure surfaces first.
        /// </summary>
        public static void Init()
        {
            Asset.Release("config");
            Asset.Preload("config");
            inst = new Config();
            inst.LoadLanguage();
            inst.LoadFish();
            inst.LoadFishFrame();
            inst.LoadItem();
            inst.LoadWeapon();
            inst.LoadWeaponUnlock();
            inst.LoadWeaponForge();
            inst.LoadLottery();
            inst.LoadLotteryUnion();
            inst.LoadUserLvel();
            inst.LoadSkill();
            inst.LoadUserName();
            inst.LoadTreasureTask();
            inst.LoadRoomTournament();
            inst.LoadRoomTournamentReward();
            inst.LoadCompetitionReward();
            inst.LoadScene();
            inst.LoadCompetition();
            inst.LoadMiniGame1();
            inst.LoadMiniGame2();
            inst.LoadMatchTask();
            inst.LoadTurnTable();
            inst.LoadExperssion();
            inst.LoadDuanWuTask();
            inst.LoadDailyQuest();
            inst.LoadDailyQuestLucky();
            inst.LoadDailyQuestReward();
            inst.LoadNewShare();
            inst.LoadRebateTask();
            inst.LoadMerryChristmas();
            inst.LoadMerryChristmasRanking();
            inst.LoadMerryChristmasTask();
            inst.LoadMerryChristmasTips();
            inst.LoadBigMonsterReward();
            inst.LoadStoreConfig();
            inst.LoadProducts();
            inst.LoadPublicConfigs();
            inst.LoadNewbieTask();
            inst.LoadMoneyTree();
            inst.LoadCardSys();
            inst.LoadCardSysInfo();
            inst.LoadConfigBossEffect();
            inst.LoadConfigWing(); 
            inst.LoadCannon();
            inst.LoadForge();
            inst.LoadConfigMonopoly();
        }

        /// <summary>
        /// Turns a tab-separated text asset into rows keyed by their first cell, each row a map
        /// from header name to cell text. The first line is the header. Every cell stays unparsed,
        /// including the key. Example: header "id\tname" and line "7\tcarp" give table["7"] = {id:
        /// "7", name: "carp"}.
        /// </summary>
        protected Dictionary<string, Dictionary<string, string>> LoadRawTable(string tableName)
        {
            // Carriage returns are removed before splitting on line feeds, so CRLF files produce
            // the same cells as LF files. Without this, the last cell of each row would keep a
            // trailing \r.
            string[] lines = Asset.LoadText(tableName).Replace("\r", "").Split('\n');
            string[] headers = lines[0].Split('\t');
            Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>>();
            for (int i = 1; i < lines.Length; i++)
            {
                // Each data line is split on tabs only, so a cell may contain commas or spaces.
                // Callers split those further themselves.
                string[] cols = lines[i].Split('\t');
                // A line is kept only when its cell count equals the header's; blank lines and
                // ragged rows are dropped without an error. With a single-column header, an empty
                // line also has one cell and passes this check.
                if (cols.Length == headers.Length)
                {
                    Dictionary<string, string> record = new Dictionary<string, string>();
                    for (int j = 0; j < headers.Length; j++)
                    {
                        // Cells are paired with headers by position, so loaders must use the
                        // exact, case-sensitive header text as the lookup key.
                        record[headers[j]] = cols[j];
                    }
                    // Indexer assignment rather than Add, so a repeated first cell silently
                    // replaces the earlier row instead of throwing.
                    table[cols[0]] = record;
                }
            }
            return table;
        }
        /// <summary>
        /// Parses the whole asset text as one JSON object. JObject.Parse throws if the text is not
        /// valid JSON or if its root is not an object.
        /// </summary>
        protected JObject LoadJsonFile(string tableName)
        {
            return JObject.Parse(Asset.LoadText(tableName));
        }

        /// <summary>
        /// Returns the ct_paotai row for a crg_id, or null.
        /// </summary>
        public static Cannon GetCannon(int cannonId)
        {
            if (inst.cannons.ContainsKey(cannonId))
                return inst.cannons[cannonId];
            return null;
        }
        /// <summary>
        /// Reads ct_big_monster_ranking. Icon cells are copied as text; type and number cells go
        /// through int.Parse with the current culture, so a non-integer cell throws
        /// FormatException.
        /// </summary>
        private void LoadBigMonsterReward()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_big_monster_ranking");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                BigMonsterReward item = new BigMonsterReward
                {
                    rank = id,
                    reward_icon_1 = val["reward_icon_1"],
                    reward_type_1 = int.Parse(val["reward_type_1"]),
                    reward_number_1 = int.Parse(val["reward_number_1"]),
                    reward_type_2 = int.Parse(val["reward_type_2"]),
                    reward_icon_2 = val["reward_icon_2"],
                    reward_number_2 = int.Parse(val["reward_number_2"]),
                    reward_type_3 = int.Parse(val["reward_type_3"]),
                    reward_icon_3 = val["reward_icon_3"],
                    reward_number_3 = int.Parse(val["reward_number_3"]),
                };
                // Add throws ArgumentException if two distinct key strings such as "1" and "01"
                // parse to the same int. The same holds for every int-keyed loader below.
                bigMonsterRewards.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the reward row for a rank, or null when that rank has no row.
        /// </summary>
        public static BigMonsterReward GetBigMonsterReward(int rank)
        {
            if (inst.bigMonsterRewards.ContainsKey(rank))
                return inst.bigMonsterRewards[rank];
            return null;
        }

        /// <summary>
        /// Reads ct_boss_base_effect, keyed by fish resource id. The timing cells use
        /// InvariantCulture, so "0.5" always reads as one half; under a comma-decimal current
        /// culture it would be misread or rejected.
        /// </summary>
        private void LoadConfigBossEffect()
        {
            Dictionary<string, Dictionary<string, string>> lr = LoadRawTable("ct_boss_base_effect");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lr)
            {
                int fishId = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigBossEffect item = new ConfigBossEffect();
                item.fishId = fishId;
                item.roundTime = float.Parse(val["roundTime"], CultureInfo.InvariantCulture);
                item.explodeTime = float.Parse(val["explodeTime"], CultureInfo.InvariantCulture);
                item.explodeFishDieDelayTime = float.Parse(val["explodeFishDieDelayTime"], CultureInfo.InvariantCulture);
                item.effectPrefab = val["effectPrefab"];
                item.explodePrefab = val["explodePrefab"];
                item.carrierPrefab = val["carrierPrefab"];
                item.carrierBallPrefab = val["carrierBallPrefab"];
                configBossEffectDic.Add(fishId, item);
            }
        }
        /// <summary>
        /// Returns null for a fish id that has no row in ct_boss_base_effect.
        /// </summary>
        public static ConfigBossEffect GetConfigBossEffect(int fishResId)
        {
            if (inst.configBossEffectDic.ContainsKey(fishResId))
                return inst.configBossEffectDic[fishResId];
            else
                return null;
        }

        /// <summary>
        /// Reads ct_paotai, keyed by crg_id. item_id and time_limit must be integers; the other
        /// columns are copied as text.
        /// </summary>
        private void LoadCannon()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_paotai");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                Cannon item = new Cannon
                {
                    crg_id = id,
                    weapon_icon = val["weapon_icon"],
                    weapon_key = val["weapon_key"],
                    weapon2_key = val["weapon2_key"],
                    item_id = int.Parse(val["item_id"]),
                    time_limit = int.Parse(val["time_limit"]),
                    name = val["name"],
                    obtain = val["obtain"],
                    fire_audio = val["fire_audio"],
                    fury_audio = val["fury_audio"],
                    fire_bullet = val["fire_bullet"],
                    fury_bullet = val["fury_bullet"],
                    fire_bullet_node = val["fire_bullet_node"],
                    fury_bullet_node = val["fury_bullet_node"],
                };
                cannons.Add(id, item);
            }
        }

        /// <summary>
        /// Reads ct_cardsys_info, keyed by season version. groups_num, season_reward and type must
        /// all be integers.
        /// </summary>
        private void LoadCardSysInfo()
        {
            Dictionary<string, Dictionary<string, string>> lcs = LoadRawTable("ct_cardsys_info");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lcs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigCardSysInfo item = new ConfigCardSysInfo
                {
                    season_ver = id,
                    groups_num = int.Parse(val["groups_num"]),
                    season_reward = int.Parse(val["season_reward"]),
                    type = int.Parse(val["type"]),
                };
                configCardSysInfo.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the season row for a season version, or null.
        /// </summary>
        public static ConfigCardSysInfo GetCardSysInfo(int seasonVer)
        {
            if (inst.configCardSysInfo.ContainsKey(seasonVer))
                return inst.configCardSysInfo[seasonVer];
            return null;
        }

        /// <summary>
        /// Reads ct_cardsys, keyed by card_id. Star and type are integers; icon, name and
        /// description stay text.
        /// </summary>
        private void LoadCardSys()
        {
            Dictionary<string, Dictionary<string, string>> lcs = LoadRawTable("ct_cardsys");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lcs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigCardSys item = new ConfigCardSys
                {
                    card_id = id,
                    card_star = int.Parse(val["card_star"]),
                    card_type = int.Parse(val["card_type"]),
                    card_icon = val["card_icon"],
                    card_name = val["card_name"],
                    card_description = val["card_description"],
                };
                configCardSys.Add(id, item);
            }
        }
        /// <summary>
        /// The argument is matched against card_id, the first column of ct_cardsys; null when
        /// absent.
        /// </summary>
        public static ConfigCardSys GetCardSys(int itemId)
        {
            if (inst.configCardSys.ContainsKey(itemId))
                return inst.configCardSys[itemId];
            return null;
        }
        /// <summary>
        /// Reads ct_competition, keyed by competition_id. The three time cells are copied as text
        /// and every other column is parsed as an integer.
        /// </summary>
        private void LoadCompetition()
        {
            Dictionary<string, Dictionary<string, string>> lc = LoadRawTable("ct_competition");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lc)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigCompetition item = new ConfigCompetition
                {
                    competition_id = id,
                    competition_type = int.Parse(val["competition_type"]),
                    competition_starttime = val["competition_starttime"],
                    competition_endtime = val["competition_endtime"],
                    competition_signuptime = val["competition_signuptime"],
                    competition_ticket = int.Parse(val["competition_ticket"]),
                    competition_length = int.Parse(val["competition_length"]),
                    competition_bullet_number = int.Parse(val["competition_bullet_number"]),
                    dailygoal_1 = int.Parse(val["dailygoal_1"]),
                    reward_1_type = int.Parse(val["reward_1_type"]),
                    reward_1_number = int.Parse(val["reward_1_number"]),

                    dailygoal_2 = int.Parse(val["dailygoal_2"]),
                    reward_2_type = int.Parse(val["reward_2_type"]),
                    reward_2_number = int.Parse(val["reward_2_number"]),
                };
                competition.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the competition row for an id, or null.
        /// </summary>
        public static ConfigCompetition GetCompetition(int index)
        {
            if (inst.competition.ContainsKey(index))
                return inst.competition[index];
            return null;
        }
        /// <summary>
        /// Reads ct_competition_reward but stores rows by load position, so callers walk the list
        /// with GetArenaRewardCount and GetArenaReward rather than looking up a rank.
        /// </summary>
        private void LoadCompetitionReward()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_competition_reward");
            // Counter that becomes the dictionary key. It advances once per row enumerated from
            // rs, so keys run from 0 to Count - 1 with no gaps. Example: rows ranked 1, 2 and 5
            // are stored under 0, 1 and 2.
            int index = 0;
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                // The first column must still parse as an integer even though it is not the key.
                int rank = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigCompetitionReward item = new ConfigCompetitionReward
                {
                    rank = rank,
                    reward_type = int.Parse(val["reward_type"]),
                    reward_number = int.Parse(val["reward_number"]),
                };
                // Index keys never repeat, so this Add does not throw even if two rows parse to
                // the same rank.
                arenaReward.Add(index, item);
                index++;
            }
        }

       /// <summary>
       /// Takes the 0-based position assigned in LoadCompetitionReward, not a rank. Valid values
       /// are 0 to GetArenaRewardCount() - 1; anything else gives null.
       /// </summary>
       public static ConfigCompetitionReward GetArenaReward(int index)
        {
            if (inst.arenaReward.ContainsKey(index))
                return inst.arenaReward[index];
            return null;
        }
        /// <summary>
        /// Upper bound for iterating GetArenaReward. It is 0 before Init or when the table has no
        /// valid rows.
        /// </summary>
        public static int GetArenaRewardCount()
        {
            return inst.arenaReward.Count;
        }

        /// <summary>
        /// Reads ct_daily_quest, keyed by quest_id. Description and icon stay text; activevalue,
        /// goal and available are integers.
        /// </summary>
        private void LoadDailyQuest()
        {
            Dictionary<string, Dictionary<string, string>> dq = LoadRawTable("ct_daily_quest");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in dq)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                DailyQuest item = new DailyQuest
                {
                    quest_id = id,
                    quest_description = val["quest_description"],
                    quest_activevalue = int.Parse(val["quest_activevalue"]),
                    quest_goal = int.Parse(val["quest_goal"]),
                    quest_available = int.Parse(val["quest_available"]),
                    quest_icon = val["quest_icon"],
                };
                DailyQuests.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the daily quest row for a quest id, or null.
        /// </summary>
        public static DailyQuest GetDailyQuest(int quest_id)
        {
            if (inst.DailyQuests.ContainsKey(quest_id))
                return inst.DailyQuests[quest_id];
            return null;
        }

        /// <summary>
        /// Reads ct_dailyquest_lucky, keyed by position_id. icon_scale is parsed with
        /// InvariantCulture so a dot decimal reads the same on any device locale.
        /// </summary>
        private void LoadDailyQuestLucky()
        {
            Dictionary<string, Dictionary<string, string>> dql = LoadRawTable("ct_dailyquest_lucky");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in dql)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                DailyQuestLucky item = new DailyQuestLucky
                {
                    position_id = id,
                    item_id = int.Parse(val["item_id"]),
                    number = int.Parse(val["number"]),
                    probability = int.Parse(val["probability"]),
                    icon_scale = float.Parse(val["icon_scale"], CultureInfo.InvariantCulture),
                    icon = val["icon"],
                };
                DailyQuestLuckys.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the lucky-draw row for a position, or null.
        /// </summary>
        public static DailyQuestLucky GetDailyQuestLucky(int position_id)
        {
            if (inst.DailyQuestLuckys.ContainsKey(position_id))
                return inst.DailyQuestLuckys[position_id];
            return null;
        }

        /// <summary>
        /// Reads ct_dailyquest_reward, keyed by reward level. Each row carries two reward slots.
        /// </summary>
        private void LoadDailyQuestReward()
        {
            Dictionary<string, Dictionary<string, string>> dqr = LoadRawTable("ct_dailyquest_reward");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in dqr)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                DailyQuestReward item = new DailyQuestReward
                {
                    reward_lvl = id,
                    active_value = int.Parse(val["active_value"]),
                    reward1_type = int.Parse(val["reward1_type"]),
                    reward1_number = int.Parse(val["reward1_number"]),
                    reward1_icon = val["reward1_icon"],
                    reward2_type = int.Parse(val["reward2_type"]),
                    reward2_number = int.Parse(val["reward2_number"]),
                    reward2_icon = val["reward2_icon"],
                };
                DailyQuestRewards.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the reward row for a reward level, or null.
        /// </summary>
        public static DailyQuestReward GetDailyQuestReward(int reward_lvl)
        {
            if (inst.DailyQuestRewards.ContainsKey(reward_lvl))
                return inst.DailyQuestRewards[reward_lvl];
            return null;
        }


        /// <summary>
        /// Reads ct_duanwu_task, keyed by task_id. Description and icon stay text; the other
        /// columns are integers.
        /// </summary>
        private void LoadDuanWuTask()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_duanwu_task");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                DuanWuTask item = new DuanWuTask
                {
                    task_id = id,
                    task_description = val["task_description"],
                    task_viplimit = int.Parse(val["task_viplimit"]),
                    task_goal = int.Parse(val["task_goal"]),
                    task_weaponlvl = int.Parse(val["task_weaponlvl"]),
                    reward = int.Parse(val["reward"]),
                    reward_number = int.Parse(val["reward_number"]),
                    reward_icon = val["reward_icon"],
                };
                DuanWuTasks.Add(id, item);
            }
        }

        /// <summary>
        /// Returns the task row for a task id, or null.
        /// </summary>
        public static DuanWuTask GetDuanWuTask(int taskId)
        {
            if (inst.DuanWuTasks.ContainsKey(taskId))
                return inst.DuanWuTasks[taskId];
            return null;
        }

        /// <summary>
        /// Reads ct_experssion, keyed by expression_id. Icon and text stay raw; cost, type and both
        /// charm values are integers.
        /// </summary>
        private void LoadExperssion()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_experssion");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigExperssion item = new ConfigExperssion
                {
                    expression_id = id,
                    expression_type = int.Parse(val["expression_type"]),
                    increase_othercharm = int.Parse(val["increase_othercharm"]),
                    expression_cost = int.Parse(val["expression_cost"]),
                    expression_icon = val["expression_icon"],
                    increase_owncharm = int.Parse(val["increase_owncharm"]),
                    expression_text = val["expression_text"],
                };
                experssion.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the expression row for an expression id, or null.
        /// </summary>
        public static ConfigExperssion GetExperssionById(int index)
        {
            if (inst.experssion.ContainsKey(index))
                return inst.experssion[index];
            return null;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller that adds or removes entries
        /// changes what every later lookup sees.
        /// </summary>
        public static Dictionary<int, ConfigExperssion> GetExperssion()
        {
            return inst.experssion;
        }
        /// <summary>
        /// Reads ct_fish, keyed by fish resource id. value and priority are invariant-culture
        /// floats. coin_effect, death_effect and float_score are comma-separated integer lists
        /// converted to arrays.
        /// </summary>
        private void LoadFish()
        {
            Dictionary<string, Dictionary<string, string>> fishTable = LoadRawTable("ct_fish");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in fishTable)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                Fish item = new Fish();
                item.fishResId = id;
                item.fishType = int.Parse(val["fish_type"]);
                item.score = int.Parse(val["score"]);
                item.fishValue = float.Parse(val["value"], CultureInfo.InvariantCulture);
                item.fishName = val["fish_name"];
                item.priority = float.Parse(val["priority"], CultureInfo.InvariantCulture);

                // Split always returns at least one element, so an empty cell becomes a single ""
                // and int.Parse throws. Each list column therefore needs at least one number.
                // Example: "3,5" gives {3, 5}.
                string[] moneys = val["coin_effect"].Split(',');
                int[] mtypes = new int[moneys.Length];
                for (int i = 0; i < mtypes.Length; i++)
                {
                    mtypes[i] = int.Parse(moneys[i]);
                }
                item.moneyEffect = mtypes;

                // death_effect follows the same comma-list rule and fills dieEffect.
                string[] dies = val["death_effect"].Split(',');
                int[] dtypes = new int[dies.Length];
                for (int i = 0; i < dtypes.Length; i++)
                {
                    dtypes[i] = int.Parse(dies[i]);
                }
                item.dieEffect = dtypes;

                // float_score is parsed piece by piece with int.Parse, so it must hold integers
                // despite its column name.
                string[] muls = val["float_score"].Split(',');
                int[] scoreMuls = new int[muls.Length];
                for (int i = 0; i < scoreMuls.Length; i++)
                {
                    scoreMuls[i] = int.Parse(muls[i]);
                }
                item.scoreMultiples = scoreMuls;
                fishes.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the fish row for a resource id, or null.
        /// </summary>
        public static Fish GetFish(int fishResId)
        {
            if (inst.fishes.ContainsKey(fishResId))
                return inst.fishes[fishResId];
            return null;
        }

        /// <summary>
        /// Falls back to 0 for an unknown fish, so a caller cannot tell a missing fish from one
        /// configured with priority 0.
        /// </summary>
        public static float GetFishPriority(int fishResId)
        {
            if (inst.fishes.ContainsKey(fishResId))
                return inst.fishes[fishResId].priority;
            return 0;
        }

        /// <summary>
        /// Reads ct_fish_frame, keyed by fish resource id. Both frame lists must be non-empty
        /// comma-separated integers, and the three delays are invariant-culture floats.
        /// </summary>
        private void LoadFishFrame()
        {
            Dictionary<string, Dictionary<string, string>> fishFrameTable = LoadRawTable("ct_fish_frame");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in fishFrameTable)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                FishFrame item = new FishFrame();
                item.fishResId = id;
                string[] normals = val["normal_frames"].Split(',');
                int[] normalFrames = new int[normals.Length];
                for (int i = 0; i < normalFrames.Length; i++)
                {
                    normalFrames[i] = int.Parse(normals[i]);
                }
                item.normalFrames = normalFrames;
                item.normalDelay = float.Parse(val["normal_delay"], CultureInfo.InvariantCulture);
                item.fastDelay = float.Parse(val["fast_delay"], CultureInfo.InvariantCulture);
                string[] catchs = val["catch_frames"].Split(',');
                int[] catchFrames = new int[catchs.Length];
                for (int i = 0; i < catchFrames.Length; i++)
                {
                    catchFrames[i] = int.Parse(catchs[i]);
                }
                item.catchFrames = catchFrames;
                item.catchDelay = float.Parse(val["catch_delay"], CultureInfo.InvariantCulture);
                fishFrames.Add(id, item);
            }
        }

        /// <summary>
        /// Returns the whole frame row, or null when the fish has no entry in ct_fish_frame.
        /// </summary>
        public static FishFrame GetFishFrame(int fishResId)
        {
            if (inst.fishFrames.ContainsKey(fishResId))
            {
                return inst.fishFrames[fishResId];
            }
            return null;
        }

        /// <summary>
        /// Returns the cached array itself. Arrays are references, so writing into the result
        /// changes the frames every later caller receives.
        /// </summary>
        public static int[] NormalFrames(int fishResId)
        {
            if (inst.fishFrames.ContainsKey(fishResId))
            {
                return inst.fishFrames[fishResId].normalFrames;
            }
            return null;
        }
        /// <summary>
        /// Shares the stored array in the same way as NormalFrames; null when the fish has no frame
        /// row.
        /// </summary>
        public static int[] CatchFrames(int fishResId)
        {
            if (inst.fishFrames.ContainsKey(fishResId))
            {
                return inst.fishFrames[fishResId].catchFrames;
            }
            return null;
        }

        /// <summary>
        /// Reads ct_weapon_upgrade, keyed by current_weapon, into forges. Every listed column must
        /// parse as an integer.
        /// </summary>
        private void LoadForge()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_weapon_upgrade");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                Forge item = new Forge
                {
                    current_weapon = id,
                    weapon_unlock = int.Parse(val["weapon_unlock"]),
                    weapon_lvl = int.Parse(val["weapon_lvl"]),
                    diamond = int.Parse(val["diamond"]),
                    purplecrystal = int.Parse(val["purplecrystal"]),
                    bluecrystal = int.Parse(val["bluecrystal"]),
                    yellowcrystal = int.Parse(val["yellowcrystal"]),
                    redcrystal = int.Parse(val["redcrystal"]),
                    eldstone = int.Parse(val["eldstone"]),
                    score_multiple = int.Parse(val["score_multiple"])
                };
                forges.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the upgrade row whose current_weapon equals weaponId, or null.
        /// </summary>
        public static Forge GetForge(int weaponId)
        {
            if (inst.forges.ContainsKey(weaponId))
                return inst.forges[weaponId];
            return null;
        }

        /// <summary>
        /// Reads ct_item, keyed by item id. Each row needs every listed column, and all of them
        /// except the icon, name, description and actions cells must parse as integers.
        /// </summary>
        private void LoadItem()
        {
            Dictionary<string, Dictionary<string, string>> lr = LoadRawTable("ct_item");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lr)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                Item item = new Item();
                item.itemId = id;
                item.skillId = int.Parse(val["skill_id"]);
                item.value = int.Parse(val["value"]);
                item.maxNumber = int.Parse(val["max_number"]);
                item.price = int.Parse(val["price"]);
                item.icon = val["icon"];
                item.bigIcon = val["big_icon"];
                item.itemName = val["item_name"];
                item.itemDesc = val["item_description"];
                // An empty actions cell is handled separately because "".Split(',') returns one
                // empty string, not an empty array. This keeps actions.Length at 0 for items
                // without actions. Example: "use,sell" gives two entries.
                item.actions = val["actions"] == "" ? new string[0] : val["actions"].Split(',');
                item.trade_limit = int.Parse(val["trade_limit"]);
                item.serve_id = int.Parse(val["serve_id"]);
                item.light_effect = int.Parse(val["light_effect"]);
                item.light_effect2 = int.Parse(val["light_effect2"]);
                items.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the item row for an item id, or null.
        /// </summary>
        public static Item GetItem(int itemId)
        {
            if (inst.items.ContainsKey(itemId))
                return inst.items[itemId];
            return null;
        }

        /// <summary>
        /// Returns null for an unknown item, whereas the string overload below returns "".
        /// </summary>
        public static string GetItemIcon(int itemId)
        {
            if (inst.items.ContainsKey(itemId))
                return inst.items[itemId].icon;
            return null;
        }

        /// <summary>
        /// Resolves a reward name to an icon name. Three fixed currency names map to fixed icon
        /// names. A name starting with "item:1", or a bare number, becomes an item id by the same
        /// rules as GetItemId and is looked up in items. Null or empty input, an unknown item, or
        /// any other text all give "".
        /// </summary>
        public static string GetItemIcon(string name)
        {
            if (string.IsNullOrEmpty(name))
                return "";
            if (name == "user:chip")
                return "icon_gold";
            else if (name == "user:diamond")
                return "icon_diamond"; 
            else if (name == "user:medal" || name == "user:coupon")
                return "icon_medal";
            else if (name.StartsWith("item:1"))
            {
                // Substring(6) drops "item:" and the leading 1, so "item:10023" yields "0023",
                // which is item 23. A bare "10023" reaches the same item below by subtracting
                // 10000. A name of exactly "item:1" leaves an empty string, and int.Parse throws.
                int itemId = int.Parse(name.Substring(6, name.Length - 6));
                if (inst.items.ContainsKey(itemId))
                    return inst.items[itemId].icon;
            }
            else
            {
                int id;
                // TryParse never throws, so text that is neither prefixed nor numeric falls
                // through to the "" result.
                if (int.TryParse(name, out id))
                {
                    // Bare numbers are offset by 10000 before the lookup. 10023 becomes item 23,
                    // while a number below 10000 turns negative and is not found.
                    id = id - 10000;
                    if (inst.items.ContainsKey(id))
                        return inst.items[id].icon;
                }
            }
            return "";
        }

        /// <summary>
        /// Maps the same name forms as GetItemIcon(string) to an id without consulting the item
        /// table, so it returns an id even for items that do not exist. Text that matches no form
        /// gives 0. A null name passes the equality tests and then throws NullReferenceException at
        /// StartsWith.
        /// </summary>
        public static int GetItemId(string name)
        {
            if (name == "user:chip")
                return 101;
            else if (name == "user:diamond")
                return 102;
            else if (name == "user:medal" || name == "user:coupon")
                return 103;
            else if (name.StartsWith("item:1"))
            {
                int itemId = int.Parse(name.Substring(6, name.Length - 6));
                return itemId;
            }
            else
            {
                int id;
                if (int.TryParse(name, out id))
                {
                    // Example: "10101" returns 101, and "50" returns -9950.
                    id = id - 10000;
                    return id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 for an unknown item; otherwise returns the serve_id cell of that item.
        /// </summary>
        public static int GetServeId(int itemId)
        {
            if (inst.items.ContainsKey(itemId))
                return inst.items[itemId].serve_id;
            return 0;
        }

        /// <summary>
        /// Fills both language dictionaries in one pass over ct_language_key, keyed by the raw
        /// first cell. Every kept row must have string_zhcn and string_en columns. Add cannot
        /// collide here because LoadRawTable has already collapsed repeated keys and the
        /// dictionaries start empty.
        /// </summary>
        private void LoadLanguage()
        {
            Dictionary<string, Dictionary<string, string>> lr = LoadRawTable("ct_language_key");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lr)
            {
                strs.Add(pair.Key, pair.Value["string_zhcn"]);
                strs_trans.Add(pair.Key, pair.Value["string_en"]);
            }
        }
        /// <summary>
        /// Returns the string_zhcn text for a key, turning each literal backslash-n pair stored in
        /// the table into a real newline. A key with no entry is returned unchanged, so a missing
        /// translation shows the key itself. Example: the stored four characters a, \, n, b become
        /// "a" and "b" on two lines.
        /// </summary>
        public static string Str(string key)
        {
            if (inst.strs.ContainsKey(key))
                return inst.strs[key].Replace(@"\n", "\n");
            else
                return key;
        }
        /// <summary>
        /// Returns the string_en text. Unlike Str, it leaves backslash-n pairs as typed; a missing
        /// key is returned unchanged.
        /// </summary>
        public static string StrTrans(string key)
        {
            if (inst.strs_trans.ContainsKey(key))
                return inst.strs_trans[key];
            else
                return key;
        }
        /// <summary>
        /// Reads ct_lottery. Each row needs the six prizeN, prizeN_icon and prizeN_number columns
        /// and threshold_value. Only prize1 to prize6 and their icons and numbers, the key and
        /// threshold are filled here.
        /// </summary>
        private void LoadLottery()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_lottery");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                Lottery item = new Lottery
                {
                    lotteryId = id,
                    prize1 = int.Parse(val["prize1"]),
                    prize2 = int.Parse(val["prize2"]),
                    prize3 = int.Parse(val["prize3"]),
                    prize4 = int.Parse(val["prize4"]),
                    prize5 = int.Parse(val["prize5"]),
                    prize6 = int.Parse(val["prize6"]),
                    prize1_icon = val["prize1_icon"],
                    prize2_icon = val["prize2_icon"],
                    prize3_icon = val["prize3_icon"],
                    prize4_icon = val["prize4_icon"],
                    prize5_icon = val["prize5_icon"],
                    prize6_icon = val["prize6_icon"],
                    prize1_number = int.Parse(val["prize1_number"]),
                    prize2_number = int.Parse(val["prize2_number"]),
                    prize3_number = int.Parse(val["prize3_number"]),
                    prize4_number = int.Parse(val["prize4_number"]),
                    prize5_number = int.Parse(val["prize5_number"]),
                    prize6_number = int.Parse(val["prize6_number"]),
                    threshold = int.Parse(val["threshold_value"])
                };
                lotterys.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the lottery row for an id, or null.
        /// </summary>
        public static Lottery GetLottery(int lotteryId)
        {
            if (inst.lotterys.ContainsKey(lotteryId))
                return inst.lotterys[lotteryId];
            return null;
        }
        /// <summary>
        /// Returns 0 when the lottery is unknown, the same value as a configured threshold of 0.
        /// </summary>
        public static int GetLotteryThreshold(int lotteryId)
        {
            Config.Lottery lottery = Config.GetLottery(lotteryId);
            if (lottery != null) return lottery.threshold;
            return 0;
        }
        /// <summary>
        /// index must be one of the exact names "prize1" to "prize6". Any other text, such as "1"
        /// or "Prize1", gives 0, as does an unknown lottery. Example: (id, "prize3") returns that
        /// row's prize3.
        /// </summary>
        public static int GetLotteryPrize(int lotteryId, string index)
        {
            Config.Lottery lottery = Config.GetLottery(lotteryId);
            if (lottery != null)
            {
                switch (index)
                {
                    case "prize1": return lottery.prize1;
                    case "prize2": return lottery.prize2;
                    case "prize3": return lottery.prize3;
                    case "prize4": return lottery.prize4;
                    case "prize5": return lottery.prize5;
                    case "prize6": return lottery.prize6;
                }
            }
            return 0;
        }
        /// <summary>
        /// Uses the same six index names as GetLotteryPrize but returns the matching prizeN_number,
        /// with 0 when nothing matches.
        /// </summary>
        public static int GetLotteryPrizeNum(int lotteryId, string index)
        {
            Config.Lottery lottery = Config.GetLottery(lotteryId);
            if (lottery != null)
            {
                switch (index)
                {
                    case "prize1": return lottery.prize1_number;
                    case "prize2": return lottery.prize2_number;
                    case "prize3": return lottery.prize3_number;
                    case "prize4": return lottery.prize4_number;
                    case "prize5": return lottery.prize5_number;
                    case "prize6": return lottery.prize6_number;
                }
            }
            return 0;
        }
        /// <summary>
        /// Same index rule as GetLotteryPrize, with "" as the not-found result.
        /// </summary>
        public static string GetLotteryPrizeIcon(int lotteryId, string index)
        {
            Config.Lottery lottery = Config.GetLottery(lotteryId);
            if (lottery != null)
            {
                switch (index)
                {
                    case "prize1": return lottery.prize1_icon;
                    case "prize2": return lottery.prize2_icon;
                    case "prize3": return lottery.prize3_icon;
                    case "prize4": return lottery.prize4_icon;
                    case "prize5": return lottery.prize5_icon;
                    case "prize6": return lottery.prize6_icon;
                }
            }
            return "";
        }
        /// <summary>
        /// Reads ct_lottery_union with the same column layout LoadLottery expects, into the
        /// separate lotteryUnions dictionary, so ids in the two tables never clash.
        /// </summary>
        private void LoadLotteryUnion()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_lottery_union");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                LotteryUnion item = new LotteryUnion
                {
                    lotteryId = id,
                    prize1 = int.Parse(val["prize1"]),
                    prize2 = int.Parse(val["prize2"]),
                    prize3 = int.Parse(val["prize3"]),
                    prize4 = int.Parse(val["prize4"]),
                    prize5 = int.Parse(val["prize5"]),
                    prize6 = int.Parse(val["prize6"]),
                    prize1_icon = val["prize1_icon"],
                    prize2_icon = val["prize2_icon"],
                    prize3_icon = val["prize3_icon"],
                    prize4_icon = val["prize4_icon"],
                    prize5_icon = val["prize5_icon"],
                    prize6_icon = val["prize6_icon"],
                    prize1_number = int.Parse(val["prize1_number"]),
                    prize2_number = int.Parse(val["prize2_number"]),
                    prize3_number = int.Parse(val["prize3_number"]),
                    prize4_number = int.Parse(val["prize4_number"]),
                    prize5_number = int.Parse(val["prize5_number"]),
                    prize6_number = int.Parse(val["prize6_number"]),
                    threshold = int.Parse(val["threshold_value"])
                };
                lotteryUnions.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the ct_lottery_union row for an id, or null; the ct_lottery table is not
        /// consulted.
        /// </summary>
        public static LotteryUnion GetLotteryUnion(int lotteryId)
        {
            if (inst.lotteryUnions.ContainsKey(lotteryId))
                return inst.lotteryUnions[lotteryId];
            return null;
        }
        /// <summary>
        /// Counterpart of GetLotteryThreshold for the union table; 0 when the id is unknown.
        /// </summary>
        public static int GetLotteryUnionThreshold(int lotteryId)
        {
            Config.LotteryUnion lottery = Config.GetLotteryUnion(lotteryId);
            if (lottery != null) return lottery.threshold;
            return 0;
        }
        /// <summary>
        /// Picks prize1 to prize6 from the union row by the same exact index names as
        /// GetLotteryPrize, with 0 as the fallback.
        /// </summary>
        public static int GetLotteryUnionPrize(int lotteryId, string index)
        {
            Config.LotteryUnion lottery = Config.GetLotteryUnion(lotteryId);
            if (lottery != null)
            {
                switch (index)
                {
                    case "prize1": return lottery.prize1;
                    case "prize2": return lottery.prize2;
                    case "prize3": return lottery.prize3;
                    case "prize4": return lottery.prize4;
                    case "prize5": return lottery.prize5;
                    case "prize6": return lottery.prize6;
                }
            }
            return 0;
        }
        /// <summary>
        /// Union-table prize count by index name; 0 for an unknown lottery or name.
        /// </summary>
        public static int GetLotteryUnionPrizeNum(int lotteryId, string index)
        {
            Config.LotteryUnion lottery = Config.GetLotteryUnion(lotteryId);
            if (lottery != null)
            {
                switch (index)
                {
                    case "prize1": return lottery.prize1_number;
                    case "prize2": return lottery.prize2_number;
                    case "prize3": return lottery.prize3_number;
                    case "prize4": return lottery.prize4_number;
                    case "prize5": return lottery.prize5_number;
                    case "prize6": return lottery.prize6_number;
                }
            }
            return 0;
        }
        /// <summary>
        /// Union-table prize icon by index name; "" for an unknown lottery or name.
        /// </summary>
        public static string GetLotteryUnionPrizeIcon(int lotteryId, string index)
        {
            Config.LotteryUnion lottery = Config.GetLotteryUnion(lotteryId);
            if (lottery != null)
            {
                switch (index)
                {
                    case "prize1": return lottery.prize1_icon;
                    case "prize2": return lottery.prize2_icon;
                    case "prize3": return lottery.prize3_icon;
                    case "prize4": return lottery.prize4_icon;
                    case "prize5": return lottery.prize5_icon;
                    case "prize6": return lottery.prize6_icon;
                }
            }
            return "";
        }
        /// <summary>
        /// Reads ct_match_task, keyed by quest_id. The three target icons stay text; level, scene,
        /// time, targets, numbers and reward are integers.
        /// </summary>
        private void LoadMatchTask()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_match_task");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigMatchTask item = new ConfigMatchTask();
                item.quest_id = id;
                item.quest_lvl = int.Parse(val["quest_lvl"]);
                item.quest_scene = int.Parse(val["quest_scene"]);
                item.quest_time = int.Parse(val["quest_time"]);
                item.target1 = int.Parse(val["target1"]);
                item.number1 = int.Parse(val["number1"]);
                item.target1_icon = val["target1_icon"];
                item.target2 = int.Parse(val["target2"]);
                item.number2 = int.Parse(val["number2"]);
                item.target2_icon = val["target2_icon"];
                item.target3 = int.Parse(val["target3"]);
                item.number3 = int.Parse(val["number3"]);
                item.target3_icon = val["target3_icon"];
                item.reward = int.Parse(val["reward"]);
                matchTask.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the match task row for a quest id, or null.
        /// </summary>
        public static ConfigMatchTask GetMatchTask(int index)
        {
            if (inst.matchTask.ContainsKey(index))
                return inst.matchTask[index];
            return null;
        }

        /// <summary>
        /// Reads ct_egg, keyed by position_id. icon_scale is parsed with InvariantCulture and the
        /// remaining numbers with int.Parse.
        /// </summary>
        private void LoadMerryChristmas()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_egg");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                MerryChristmas item = new MerryChristmas
                {
                    position_id = id,

                    item_id_1 = int.Parse(val["item_id_1"]),
                    number_1 = int.Parse(val["number_1"]),
                    egg_lv_1 = int.Parse(val["egg_lv_1"]),
                    icon_1 = val["icon_1"],

                    gold = int.Parse(val["gold"]),
                    icon_scale = float.Parse(val["icon_scale"], CultureInfo.InvariantCulture),
                };
                DictMerryChristmas.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the ct_egg row for a position, or null.
        /// </summary>
        public static MerryChristmas GetMerryChristmas(int position_id)
        {
            if (inst.DictMerryChristmas.ContainsKey(position_id))
                return inst.DictMerryChristmas[position_id];
            return null;
        }

        /// <summary>
        /// Reads ct_egg_ranking, keyed by rank, with one reward type, icon and number per row.
        /// </summary>
        private void LoadMerryChristmasRanking()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_egg_ranking");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                MerryChristmasRanking item = new MerryChristmasRanking
                {
                    rank = id,

                    reward_type_1 = int.Parse(val["reward_type_1"]),
                    reward_icon_1 = val["reward_icon_1"],
                    reward_number_1 = int.Parse(val["reward_number_1"]),
                };
                DictMerryChristmasRanking.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the ranking reward for a rank, or null.
        /// </summary>
        public static MerryChristmasRanking GetMerryChristmasRanking(int rank)
        {
            if (inst.DictMerryChristmasRanking.ContainsKey(rank))
                return inst.DictMerryChristmasRanking[rank];
            return null;
        }

        /// <summary>
        /// Reads ct_egg_task, keyed by task_id. Description and reward icon stay text.
        /// </summary>
        private void LoadMerryChristmasTask()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_egg_task");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                MerryChristmasTask item = new MerryChristmasTask
                {
                    task_id = id,
                    task_description = val["task_description"],
                    reward_icon = val["reward_icon"],
                    task_viplimit = int.Parse(val["task_viplimit"]),
                    task_goal = int.Parse(val["task_goal"]),
                    task_weaponlvl = int.Parse(val["task_weaponlvl"]),
                    reward = int.Parse(val["reward"]),
                    reward_number = int.Parse(val["reward_number"]),
                };
                DictMerryChristmasTask.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the ct_egg_task row for a task id, or null.
        /// </summary>
        public static MerryChristmasTask GetMerryChristmasTask(int task_id)
        {
            if (inst.DictMerryChristmasTask.ContainsKey(task_id))
                return inst.DictMerryChristmasTask[task_id];
            return null;
        }

        /// <summary>
        /// Reads ct_chrismas_tips, keyed by position_id, copying title and description as text.
        /// </summary>
        private void LoadMerryChristmasTips()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_chrismas_tips");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                MerryChristmasTips item = new MerryChristmasTips
                {
                    position_id = id,
                    title = val["title"],
                    description = val["description"],
                };
                DictMerryChristmasTips.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the tips row for a position, or null.
        /// </summary>
        public static MerryChristmasTips GetMerryChristmasTips(int position_id)
        {
            if (inst.DictMerryChristmasTips.ContainsKey(position_id))
                return inst.DictMerryChristmasTips[position_id];
            return null;
        }

        /// <summary>
        /// Reads ct_mini_game1. Its header names are capitalized (Min_Gold, Unlock_weapon) while
        /// ct_mini_game2 uses lowercase. Because the record lookups are case-sensitive, each loader
        /// must match its own table's header exactly.
        /// </summary>
        private void LoadMiniGame1()
        {
            Dictionary<string, Dictionary<string, string>> mds = LoadRawTable("ct_mini_game1");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in mds)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigMiniGame1 item = new ConfigMiniGame1
                {
                    game_lvl = id,
                    min_gold = int.Parse(val["Min_Gold"]),
                    unlock_weapon = int.Parse(val["Unlock_weapon"]),
                };
                miniGames1.Add(id, item);
            }
        }

        /// <summary>
        /// Reads ct_mini_game2 with lowercase min_gold and unlock_weapon headers.
        /// </summary>
        private void LoadMiniGame2()
        {
            Dictionary<string, Dictionary<string, string>> mds = LoadRawTable("ct_mini_game2");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in mds)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigMiniGame2 item = new ConfigMiniGame2
                {
                    game_lvl = id,
                    min_gold = int.Parse(val["min_gold"]),
                    unlock_weapon = int.Parse(val["unlock_weapon"]),
                };
                miniGames2.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the ct_mini_game1 row for a level, or null.
        /// </summary>
        public static ConfigMiniGame1 GetMiniGame1(int level)
        {
            if (inst.miniGames1.ContainsKey(level))
                return inst.miniGames1[level];
            return null;
        }

        /// <summary>
        /// Returns the ct_mini_game2 row for a level, or null.
        /// </summary>
        public static ConfigMiniGame2 GetMiniGame2(int level)
        {
            if (inst.miniGames2.ContainsKey(level))
                return inst.miniGames2[level];
            return null;
        }
        /// <summary>
        /// Only levels 1 and 2 are handled, and each reads the row whose key equals the level.
        /// Level 1 reads row 1 of ct_mini_game1 and level 2 reads row 2 of ct_mini_game2. Any other
        /// level, or a missing row, gives 0.
        /// </summary>
        public static int GetUnlockWeapon(int level)
        {
            if (level == 1)
            {
                Config.ConfigMiniGame1 mds = GetMiniGame1(level);
                if (mds != null) return mds.unlock_weapon;
            }
            else if (level == 2)
            {
                Config.ConfigMiniGame2 mds = GetMiniGame2(level);
                if (mds != null) return mds.unlock_weapon;
            }
            return 0;
        }

        /// <summary>
        /// Same level routing as GetUnlockWeapon.
        /// </summary>
        public static int GetMinGold(int level)
        {
            if (level == 1)
            {
                Config.ConfigMiniGame1 mds = GetMiniGame1(level);
                if (mds != null) return mds.min_gold;
            }
            else if (level == 2)
            {
                Config.ConfigMiniGame2 mds = GetMiniGame2(level);
                if (mds != null) return mds.min_gold;
            }
            return 0;
        }

        /// <summary>
        /// Reads ct_pocket_shop into moneyTree, keyed by position_id. item_id, number and
        /// work_integral must be integers.
        /// </summary>
        private void LoadMoneyTree()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_pocket_shop");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                MoneyTree item = new MoneyTree
                {
                    position_id = id,

                    item_id = int.Parse(val["item_id"]),
                    number = int.Parse(val["number"]),
                    work_integral = int.Parse(val["work_integral"])
                };
                moneyTree.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the ct_pocket_shop row for an id, or null.
        /// </summary>
        public static MoneyTree GetMoneyTree(int id)
        {
            if (inst.moneyTree.ContainsKey(id))
                return inst.moneyTree[id];
            return null;
        }

        /// <summary>
        /// Reads ct_monopoly, keyed by missionId. Apart from the key, every column is copied as
        /// text, so this loader can fail only on the key or a missing column.
        /// </summary>
        private void LoadConfigMonopoly()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_monopoly");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigMonopoly item = new ConfigMonopoly()
                {
                    missionId = id,

                    map = val["map"],
                    bg = val["bg"],
                    level_image = val["level_image"],
                    level_title = val["level_title"],
                    transfer_left_image = val["transfer_left_image"],
                    transfer_right_image = val["transfer_right_image"],
                    gift_image = val["gift_image"],
                    level_item_title_image = val["level_item_title_image"]
                };
                configMonopolyDic.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the monopoly row for a mission id, or null.
        /// </summary>
        public static ConfigMonopoly GetConfigMonopoly(int missionId)
        {
            if (inst.configMonopolyDic.ContainsKey(missionId))
                return inst.configMonopolyDic[missionId];
            return null;
        }

        /// <summary>
        /// Reads ct_newbie_task, keyed by quest_id. target and reward_icon stay text.
        /// </summary>
        private void LoadNewbieTask()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_newbie_task");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                NewbieTaskConfig item = new NewbieTaskConfig
                {
                    quest_id = id,
                    target = val["target"],
                    number = int.Parse(val["number"]),
                    reward = int.Parse(val["reward"]),
                    reward_number = int.Parse(val["reward_number"]),
                    reward_icon = val["reward_icon"],
                };
                newbieTaskConfig.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the newbie task row for an id, or null.
        /// </summary>
        public static NewbieTaskConfig GetNewbieTask(int id)
        {
            if (inst.newbieTaskConfig.ContainsKey(id))
                return inst.newbieTaskConfig[id];
            return null;
        }


        /// <summary>
        /// Reads ct_newshare, keyed by day_id. icon and item_describe stay text.
        /// </summary>
        private void LoadNewShare()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_newshare");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                NewShare item = new NewShare
                {
                    day_id = id,
                    gift_id = int.Parse(val["gift_id"]),
                    number = int.Parse(val["number"]),
                    item_id = int.Parse(val["item_id"]),
                    item_describe = val["item_describe"],
                    icon = val["icon"],
                };
                NewShares.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the share reward row for a day, or null.
        /// </summary>
        public static NewShare GetNewShare(int day_id)
        {
            if (inst.NewShares.ContainsKey(day_id))
                return inst.NewShares[day_id];
            return null;
        }
                      
        /// <summary>
        /// Top-level properties of cj_public by name. The two reward helpers read nested objects
        /// from here, while the scalar getters read jObjPublicConfig directly.
        /// </summary>
        private Dictionary<string, JToken> publicConfigers = new Dictionary<string, JToken>();
        /// <summary>
        /// Used only for its Bool, String and Int readers over jObjPublicConfig.
        /// </summary>
        private MsgBase jsonMsgHelper = new MsgBase();
        /// <summary>
        /// Stays null until LoadPublicConfigs runs during Init.
        /// </summary>
        private JObject jObjPublicConfig = null;
        /// <summary>
        /// Parses cj_public and copies each top-level name and value into publicConfigers. The
        /// parsed object is kept whole in jObjPublicConfig for the typed getters.
        /// </summary>
        private void LoadPublicConfigs()
        {
            jObjPublicConfig = LoadJsonFile("cj_public");
            if (jObjPublicConfig == null)
                jObjPublicConfig = new JObject();
            foreach(KeyValuePair<string, JToken> item in jObjPublicConfig)
            {
                publicConfigers.Add(item.Key, item.Value);
            }
        }
        /// <summary>
        /// Reads isUseFishMedal from the public config through MsgBase.Bool, passing true as the
        /// fallback argument.
        /// </summary>
        public static bool IsUseFishMedal()
        {
            return inst.jsonMsgHelper.Bool(inst.jObjPublicConfig, "isUseFishMedal", true);
        }
        /// <summary>
        /// Builds a new dictionary on every call from the weekMemberReward object. Each property
        /// name becomes an int key and each value an int. Example: {"1": 500, "2": 800} gives {1:
        /// 500, 2: 800}. A missing key gives an empty dictionary. A value that is not an object
        /// throws InvalidCastException, and a non-numeric name or value also throws.
        /// </summary>
        public static Dictionary<int, int> WeekMemberReward()
        {
            Dictionary<int, int> dic = new Dictionary<int, int>();
            JToken weekMemberRewardToken;
            if (inst.publicConfigers.TryGetValue("weekMemberReward", out weekMemberRewardToken))
            {
                foreach (KeyValuePair <string, JToken> levelReward in (JObject)weekMemberRewardToken)
                {
                    dic.Add(int.Parse(levelReward.Key), (int)levelReward.Value);
                }
            }
           return dic;
        }
        /// <summary>
        /// Same conversion as WeekMemberReward, applied to the realNameAuthReward object; empty
        /// when the key is absent.
        /// </summary>
        public static Dictionary<int, int> RealNameAuthReward()
        {
            Dictionary<int, int> dic = new Dictionary<int, int>();
            JToken realNameAuthRewardToken;
            if (inst.publicConfigers.TryGetValue("realNameAuthReward", out realNameAuthRewardToken))
            {
                foreach (KeyValuePair<string, JToken> levelReward in (JObject)realNameAuthRewardToken)
                {
                    dic.Add(int.Parse(levelReward.Key), (int)levelReward.Value);
                }
            }
            return dic;
        }

        /// <summary>
        /// Reads realNameAuthUrl from the public config, passing "" as the fallback argument.
        /// </summary>
        public static string RealNameAuthUrl()
        {
            return inst.jsonMsgHelper.String(inst.jObjPublicConfig, "realNameAuthUrl", "");
        }
        /// <summary>
        /// Reads cloudId from the public config, passing 0 as the fallback argument.
        /// </summary>
        public static int CloudId()
        {
            return inst.jsonMsgHelper.Int(inst.jObjPublicConfig, "cloudId", 0);
        }
        /// <summary>
        /// Reads BIReportUrl from the public config, passing "" as the fallback argument.
        /// </summary>
        public static string BIReportUrl()
        {
            return inst.jsonMsgHelper.String(inst.jObjPublicConfig, "BIReportUrl", "");
        }
        /// <summary>
        /// Builds the key by appending the level to "vipRecharge", so level 3 reads vipRecharge3; 0
        /// is passed as the fallback argument.
        /// </summary>
        public static int vipRecharge(int vipLevel)
        {
            return inst.jsonMsgHelper.Int(inst.jObjPublicConfig, "vipRecharge" + vipLevel, 0);
        }

        /// <summary>
        /// Reads ct_rebate_task, keyed by id. Reward types, icons and tips stay text; the amount
        /// and the three reward numbers are integers.
        /// </summary>
        private void LoadRebateTask()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_rebate_task");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                RebateTask item = new RebateTask()
                {
                    id = id,
                    accumulative_amount = int.Parse(val["accumulative_amount"]),
                    reward1_icon = val["reward1_icon"],
                    reward2_icon = val["reward2_icon"],
                    reward3_icon = val["reward3_icon"],
                    reward1_type = val["reward1_type"],
                    reward2_type = val["reward2_type"],
                    reward3_type = val["reward3_type"],
                    tips1 = val["tips1"],
                    tips2 = val["tips2"],
                    tips3 = val["tips3"],
                    reward1_number = int.Parse(val["reward1_number"]),
                    reward2_number = int.Parse(val["reward2_number"]),
                    reward3_number = int.Parse(val["reward3_number"]),
                };
                rebateTasks.Add(id, item);
            }
        }

        /// <summary>
        /// Returns the rebate task row for an id, or null.
        /// </summary>
        public static RebateTask GetRebateTask(int taskId)
        {
            if (inst.rebateTasks.ContainsKey(taskId))
                return inst.rebateTasks[taskId];
            return null;
        }

        /// <summary>
        /// GetRebateTask serves only as an existence test before the dictionary is read again. The
        /// amount is turned into text by concatenation, so 500 becomes "500"; an unknown task gives
        /// "".
        /// </summary>
        public static string GetAccumulativeAmount(int taskId)
        {
            if (GetRebateTask(taskId) != null)
                return inst.rebateTasks[taskId].accumulative_amount + "";
            return "";
        }

        /// <summary>
        /// Returns tips1 of the task, or null when the task is unknown.
        /// </summary>
        public static string GetRebateTaskTips1(int taskId)
        {
            if (GetRebateTask(taskId) != null && inst.rebateTasks[taskId].tips1 != null)
                return inst.rebateTasks[taskId].tips1;
            return null;
        }

        /// <summary>
        /// Returns tips2 of the task, or null when the task is unknown.
        /// </summary>
        public static string GetRebateTaskTips2(int taskId)
        {
            if (GetRebateTask(taskId) != null && inst.rebateTasks[taskId].tips2 != null)
                return inst.rebateTasks[taskId].tips2;
            return null;
        }

        /// <summary>
        /// Returns tips3 of the task, or null when the task is unknown.
        /// </summary>
        public static string GetRebateTaskTips3(int taskId)
        {
            if (GetRebateTask(taskId) != null && inst.rebateTasks[taskId].tips3 != null)
                return inst.rebateTasks[taskId].tips3;
            return null;
        }

        /// <summary>
        /// Reads ct_timematch, keyed by match_id. Target ids and match_lvl are integers; icons and
        /// target scores stay text.
        /// </summary>
        private void LoadRoomTournament()
        {
            Dictionary<string, Dictionary<string, string>> rt = LoadRawTable("ct_timematch");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rt)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigRoomTournament item = new ConfigRoomTournament
                {
                    match_id = id,
                    match_lvl = int.Parse(val["match_lvl"]),
                    target1 = int.Parse(val["target1"]),
                    target2 = int.Parse(val["target2"]),
                    target3 = int.Parse(val["target3"]),
                    target1_icon = val["target1_icon"],
                    target2_icon = val["target2_icon"],
                    target3_icon = val["target3_icon"],
                    target1_score = val["target1_score"],
                    target2_score = val["target2_score"],
                    target3_score = val["target3_score"],
                };
                roomTournaments.Add(id, item);
            }
        }
      

        /// <summary>
        /// Returns the ct_timematch row for a match id, or null.
        /// </summary>
        public static ConfigRoomTournament GetTournament(int matchId)
        {
            if (inst.roomTournaments.ContainsKey(matchId))
                return inst.roomTournaments[matchId];
            return null;
        }
        /// <summary>
        /// Maps a match id to its match_lvl, which is the key GetTournamentReward and the reward
        /// helpers expect; 0 when the match is unknown.
        /// </summary>
        public static int GetMatchLevel(int matchId)
        {
            Config.ConfigRoomTournament tournament = GetTournament(matchId);
            if (tournament != null) return tournament.match_lvl;
            return 0;
        }

        /// <summary>
        /// Reads ct_timematch_reward, keyed by match_lvl. Every row needs one table-reward slot and
        /// ten ranked slots, each with a type, a number and a description column.
        /// </summary>
        private void LoadRoomTournamentReward()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_timematch_reward");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigRoomTournamentReward item = new ConfigRoomTournamentReward
                {
                    match_lvl = id,
                    tableno1_type = int.Parse(val["tableno1_type"]),
                    tableno1_number = int.Parse(val["tableno1_number"]),
                    rank1reward_type = int.Parse(val["rank1reward_type"]),
                    rank1reward_number = int.Parse(val["rank1reward_number"]),
                    rank2reward_type = int.Parse(val["rank2reward_type"]),
                    rank2reward_number = int.Parse(val["rank2reward_number"]),
                    rank3reward_type = int.Parse(val["rank3reward_type"]),
                    rank3reward_number = int.Parse(val["rank3reward_number"]),
                    rank4reward_type = int.Parse(val["rank4reward_type"]),
                    rank4reward_number = int.Parse(val["rank4reward_number"]),
                    rank5reward_type = int.Parse(val["rank5reward_type"]),
                    rank5reward_number = int.Parse(val["rank5reward_number"]),
                    rank6reward_type = int.Parse(val["rank6reward_type"]),
                    rank6reward_number = int.Parse(val["rank6reward_number"]),
                    rank7reward_type = int.Parse(val["rank7reward_type"]),
                    rank7reward_number = int.Parse(val["rank7reward_number"]),
                    rank8reward_type = int.Parse(val["rank8reward_type"]),
                    rank8reward_number = int.Parse(val["rank8reward_number"]),
                    rank9reward_type = int.Parse(val["rank9reward_type"]),
                    rank9reward_number = int.Parse(val["rank9reward_number"]),
                    rank10reward_type = int.Parse(val["rank10reward_type"]),
                    rank10reward_number = int.Parse(val["rank10reward_number"]),

                    tableno1_description = val["tableno1_description"],
                    rank1reward_description = val["rank1reward_description"],
                    rank2reward_description = val["rank2reward_description"],
                    rank3reward_description = val["rank3reward_description"],
                    rank4reward_description = val["rank4reward_description"],
                    rank5reward_description = val["rank5reward_description"],
                    rank6reward_description = val["rank6reward_description"],
                    rank7reward_description = val["rank7reward_description"],
                    rank8reward_description = val["rank8reward_description"],
                    rank9reward_description = val["rank9reward_description"],
                    rank10reward_description = val["rank10reward_description"],
                };
                roomTournamentRewards.Add(id, item);
            }
        }


        /// <summary>
        /// Returns the reward row for a match level, or null.
        /// </summary>
        public static ConfigRoomTournamentReward GetTournamentReward(int level)
        {
            if (inst.roomTournamentRewards.ContainsKey(level))
                return inst.roomTournamentRewards[level];
            return null;
        }


        /// <summary>
        /// A rank from 1 to 10 selects rankNreward_number. Any other rank, or an unknown level,
        /// gives 0.
        /// </summary>
        public static int GetRoomTournamentRewardNum(int level, int rank)
        {
            Config.ConfigRoomTournamentReward reward = GetTournamentReward(level);
            if (reward != null)
            {
                switch (rank)
                {
                    case 1: return reward.rank1reward_number;
                    case 2: return reward.rank2reward_number;
                    case 3: return reward.rank3reward_number;
                    case 4: return reward.rank4reward_number;
                    case 5: return reward.rank5reward_number;
                    case 6: return reward.rank6reward_number;
                    case 7: return reward.rank7reward_number;
                    case 8: return reward.rank8reward_number;
                    case 9: return reward.rank9reward_number;
                    case 10: return reward.rank10reward_number;
                }
            }
            return 0;
        }
        /// <summary>
        /// A rank from 1 to 10 selects rankNreward_type. Any other rank, or an unknown level, gives
        /// 0.
        /// </summary>
        public static int GetRoomTournamentRewardId(int level, int rank)
        {
            Config.ConfigRoomTournamentReward reward = GetTournamentReward(level);
            if (reward != null)
            {
                switch (rank)
                {
                    case 1: return reward.rank1reward_type;
                    case 2: return reward.rank2reward_type;
                    case 3: return reward.rank3reward_type;
                    case 4: return reward.rank4reward_type;
                    case 5: return reward.rank5reward_type;
                    case 6: return reward.rank6reward_type;
                    case 7: return reward.rank7reward_type;
                    case 8: return reward.rank8reward_type;
                    case 9: return reward.rank9reward_type;
                    case 10: return reward.rank10reward_type;
                }
            }
            return 0;
        }
        /// <summary>
        /// Each description is a language key passed through Str, so an untranslated key comes back
        /// as its own text. The result is null, not "", for an unknown level or a rank outside 1 to
        /// 10.
        /// </summary>
        public static string GetRoomTournamentRewardDes(int level, int rank)
        {
            Config.ConfigRoomTournamentReward reward = GetTournamentReward(level);
            if (reward != null)
            {
                switch (rank)
                {
                    case 1: return Str(reward.rank1reward_description);
                    case 2: return Str(reward.rank2reward_description);
                    case 3: return Str(reward.rank3reward_description);
                    case 4: return Str(reward.rank4reward_description);
                    case 5: return Str(reward.rank5reward_description);
                    case 6: return Str(reward.rank6reward_description);
                    case 7: return Str(reward.rank7reward_description);
                    case 8: return Str(reward.rank8reward_description);
                    case 9: return Str(reward.rank9reward_description);
                    case 10: return Str(reward.rank10reward_description);
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the tableno1_type of the level's reward row; 0 when the level is unknown.
        /// </summary>
        public static int GetRoomTournamentTableRewardId(int level)
        {
            Config.ConfigRoomTournamentReward reward = GetTournamentReward(level);
            if (reward != null) return reward.tableno1_type;
            return 0;
        }
        /// <summary>
        /// Returns the tableno1_number of the level's reward row; 0 when the level is unknown.
        /// </summary>
        public static int GetRoomTournamentTableRewardNum(int level)
        {
            Config.ConfigRoomTournamentReward reward = GetTournamentReward(level);
            if (reward != null) return reward.tableno1_number;
            return 0;
        }
        /// <summary>
        /// Translates tableno1_description through Str; null when the level is unknown.
        /// </summary>
        public static string GetRoomTournamentTableRewardDes(int level)
        {
            Config.ConfigRoomTournamentReward reward = GetTournamentReward(level);
            if (reward != null) return Str(reward.tableno1_description);
            return null;
        }
        /// <summary>
        /// match_lvl is filled from the same first column used as the key, so a hit returns the
        /// level passed in. The call therefore works as an existence check: level 3 gives 3 if
        /// present and 0 if absent.
        /// </summary>
        public static int GetMatchRewardByLevel(int level)
        {
            Config.ConfigRoomTournamentReward reward = GetTournamentReward(level);
            if (reward != null) return reward.match_lvl;
            return 0;
        }
        /// <summary>
        /// Reads ct_scene, keyed by the raw first cell. The same text is stored as FishFarm_Name.
        /// </summary>
        private void LoadScene()
        {
            Dictionary<string, Dictionary<string, string>> sd = LoadRawTable("ct_scene");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in sd)
            {
                string id = pair.Key;
                Dictionary<string, string> val = pair.Value;
                ConfigScene item = new ConfigScene
                {
                    FishFarm_Name = id,
                    Unlock_Description = val["Unlock_Description"],
                    BGM = val["BGM"],
                    Min_Bet = int.Parse(val["Min_Bet"]),
                    Max_LVL = int.Parse(val["Max_LVL"]),
                    Min_Gold = int.Parse(val["Min_Gold"]),
                };
                scene.Add(id, item);
            }
        }
        /// <summary>
        /// Matches the farm name exactly and with case; null when absent.
        /// </summary>
        public static ConfigScene GetScene(string farmName)
        {
            if (inst.scene.ContainsKey(farmName))
                return inst.scene[farmName];
            return null;
        }

        /// <summary>
        /// Reads ct_shop, keyed by goods_id. Every column except goods_icon must be an integer.
        /// </summary>
        private void LoadStoreConfig()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_shop");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigShop item = new ConfigShop
                {
                    goods_id = id,
                    shop_type = int.Parse(val["shop_type"]),
                    goods_icon = val["goods_icon"],
                    price = int.Parse(val["price"]),
                    goods_type = int.Parse(val["goods_type"]),
                    number = int.Parse(val["number"]),
                };
                storeConfigs.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the shop row for a goods id, or null.
        /// </summary>
        public static ConfigShop GetStoreConfig(int goodsId)
        {
            if (inst.storeConfigs.ContainsKey(goodsId))
                return inst.storeConfigs[goodsId];
            return null;
        }

        /// <summary>
        /// Scans the shop entries in the dictionary's enumeration order and returns the key of the
        /// first entry with shop_type 4 and number at least coupon. This is the first match, not
        /// the smallest sufficient one. Example: with entries 11 (number 50) and 12 (number 100),
        /// both type 4, coupon 80 gives 12. Returns 0 when nothing qualifies.
        /// </summary>
        public static int GetInnerId(int coupon)
        {
            foreach (KeyValuePair<int, Config.ConfigShop> item in inst.storeConfigs)
            {
                Config.ConfigShop cs = item.Value;
                if (cs.shop_type == 4 && cs.number >= coupon)
                    return item.Key;
            }
            return 0;
        }

        /// <summary>
        /// Reads ct_skill. Duration and cool_down are integers here, unlike the float cool_down of
        /// ct_weapon.
        /// </summary>
        private void LoadSkill()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_skill");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                Skill item = new Skill();
                item.skillId = id;
                item.duration = int.Parse(val["duration"]);
                item.cooldown = int.Parse(val["cool_down"]);
                item.cost = int.Parse(val["cost"]);
                item.weaponId = int.Parse(val["used_weapon"]);
                skills.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the skill row for an id, or null.
        /// </summary>
        public static Skill GetSkill(int skillId)
        {
            if (inst.skills.ContainsKey(skillId))
                return inst.skills[skillId];
            return null;
        }
        /// <summary>
        /// Returns 0 for an unknown skill, the same as a configured cost of 0.
        /// </summary>
        public static int GetSkillCost(int skillId)
        {
            if (inst.skills.ContainsKey(skillId))
                return inst.skills[skillId].cost;
            return 0;
        }

        /// <summary>
        /// Returns the used_weapon value of the skill, or 0 for an unknown skill.
        /// </summary>
        public static int GetSkillWeapon(int skillId)
        {
            if (inst.skills.ContainsKey(skillId))
                return inst.skills[skillId].weaponId;
            return 0;
        }

        /// <summary>
        /// Reads ct_store into the string-keyed products dictionary. prodType and price must be
        /// integers.
        /// </summary>
        private void LoadProducts()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_store");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                string id = pair.Key;
                Dictionary<string, string> val = pair.Value;
                ProductConf item = new ProductConf
                {
                    id = id,
                    displayName = val["displayName"],
                    prodType = int.Parse(val["prodType"]),
                    price = int.Parse(val["price"])
                };
                products.Add(id, item);
            }
        }
        /// <summary>
        /// Matches the product id string exactly; null when absent.
        /// </summary>
        public static ProductConf GetProduct(string productId)
        {
            if (inst.products.ContainsKey(productId))
                return inst.products[productId];
            return null;
        }

        /// <summary>
        /// Reads ct_treasure_task, keyed by task_id. Every listed column must be an integer.
        /// </summary>
        private void LoadTreasureTask()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_treasure_task");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                TreasureTaskConfig item = new TreasureTaskConfig
                {
                    task_id = id,
                    task_lv = int.Parse(val["task_lv"]),
                    task_scene = int.Parse(val["task_scene"]),
                    task_time = int.Parse(val["task_time"]),
                    target1 = int.Parse(val["target1"]),
                    number1 = int.Parse(val["number1"]),
                    target2 = int.Parse(val["target2"]),
                    number2 = int.Parse(val["number2"]),
                    target3 = int.Parse(val["target3"]),
                    number3 = int.Parse(val["number3"]),
                    reward = int.Parse(val["reward"]),
                };
                treasureTaskConfig.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the treasure task row for an id, or null.
        /// </summary>
        public static TreasureTaskConfig GetTreasureTask(int taskId)
        {
            if (inst.treasureTaskConfig.ContainsKey(taskId))
                return inst.treasureTaskConfig[taskId];
            return null;
        }

        /// <summary>
        /// Reads ct_lucky_turntable, keyed by position_id. item_id and icon stay text; number,
        /// probability and cycle_upper_limit are integers.
        /// </summary>
        private void LoadTurnTable()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_lucky_turntable");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                ConfigTurnTable item = new ConfigTurnTable
                {
                    position_id = id,
                    item_id = val["item_id"],
                    number = int.Parse(val["number"]),
                    probability = int.Parse(val["probability"]),
                    cycle_upper_limit = int.Parse(val["cycle_upper_limit"]),
                    icon = val["icon"],
                };
                turnTable.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the turntable slot for a position, or null.
        /// </summary>
        public static ConfigTurnTable GetTurnTable(int index)
        {
            if (inst.turnTable.ContainsKey(index))
                return inst.turnTable[index];
            return null;
        }
        /// <summary>
        /// Reads ct_user_level, keyed by level. exp, total_exp and upgrade_reward must be integers.
        /// </summary>
        private void LoadUserLvel()
        {
            Dictionary<string, Dictionary<string, string>> lr = LoadRawTable("ct_user_level");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lr)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                UserLvel item = new UserLvel();
                item.level = id;
                item.exp = int.Parse(val["exp"]);
                item.total_exp = int.Parse(val["total_exp"]);
                item.upgrade_reward = int.Parse(val["upgrade_reward"]);
                userLvels.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the level row, or null for a level that has no row.
        /// </summary>
        public static UserLvel GetUserLvel(int level)
        {
            if (inst.userLvels.ContainsKey(level))
                return inst.userLvels[level];
            return null;
        }

        /// <summary>
        /// Reads ct_user_name, keyed by id, copying the three random columns as text.
        /// </summary>
        private void LoadUserName()
        {
            Dictionary<string, Dictionary<string, string>> lr = LoadRawTable("ct_user_name");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lr)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                UserName item = new UserName
                {
                    id = id,
                    random1 = val["random1"],
                    random2 = val["random2"],
                    random3 = val["random3"],
                };
                userNames.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the name row for an id, or null.
        /// </summary>
        public static UserName GetUserName(int id)
        {
            if (inst.userNames.ContainsKey(id))
                return inst.userNames[id];
            return null;
        }
        /// <summary>
        /// Reads ct_weapon, keyed by weaponId. cool_down uses InvariantCulture; weapon_name is kept
        /// as a language key and translated later by GetWeaponName.
        /// </summary>
        private void LoadWeapon()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_weapon");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                Weapon item = new Weapon();
                item.weaponId = id;
                item.weaponCost = int.Parse(val["weapon_cost"]);
                item.multiple = int.Parse(val["multiple"]);
                item.cooldown = float.Parse(val["cool_down"], CultureInfo.InvariantCulture);
                item.bulletSpeed = int.Parse(val["bullet_speed"]);
                item.weaponName = val["weapon_name"];
                item.addition = int.Parse(val["addition"]);
                weapons.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the ct_weapon row for an id, or null.
        /// </summary>
        public static Weapon GetWeapon(int weaponId)
        {
            if (inst.weapons.ContainsKey(weaponId))
                return inst.weapons[weaponId];
            return null;
        }

        /// <summary>
        /// Returns weaponId unchanged at or below PlayerInfo.WeaponInfo.minWeaponId. Otherwise it
        /// steps down one id at a time, skipping ids with no ct_weapon row, and returns the first
        /// id present. Example: with weapons 1, 2 and 5, input 5 skips 4 and 3 and returns 2. The
        /// loop ends only on finding an id, so a weapon row must exist below any id above the
        /// minimum.
        /// </summary>
        public static int GetPrevWeaponId(int weaponId)
        {
            if (weaponId <= PlayerInfo.WeaponInfo.minWeaponId)
                return weaponId;
            do
            {
                Dictionary<int, Config.Weapon> ws = inst.weapons;
                int newId = weaponId - 1;
                weaponId = newId;
                if (ws.ContainsKey(newId))
                    break;
            }
            while (true);
            return weaponId;
        }

        /// <summary>
        /// Mirror of GetPrevWeaponId. It returns the input at or above
        /// PlayerInfo.WeaponInfo.maxWeaponId; otherwise it steps up to the next id present in
        /// ct_weapon, which must exist for the loop to end.
        /// </summary>
        public static int GetNextWeaponId(int weaponId)
        {
            if (weaponId >= PlayerInfo.WeaponInfo.maxWeaponId)
                return weaponId;
            do
            {
                Dictionary<int, Config.Weapon> ws = inst.weapons;
                int newId = weaponId + 1;
                weaponId = newId;
                if (ws.ContainsKey(newId))
                    break;
            }
            while (true);
            return weaponId;
        }

        /// <summary>
        /// Returns the weapon_cost of the weapon, or 0 when it is unknown.
        /// </summary>
        public static int GetWeaponCost(int weaponId)
        {
            Weapon weapon = GetWeapon(weaponId);
            if (weapon != null)
                return weapon.weaponCost;
            return 0;
        }

        /// <summary>
        /// Returns the bullet_speed of the weapon, or 0 when it is unknown.
        /// </summary>
        public static int GetWeaponSpeed(int weaponId)
        {
            Weapon weapon = GetWeapon(weaponId);
            if (weapon != null)
                return weapon.bulletSpeed;
            return 0;
        }

        /// <summary>
        /// Passes the stored weapon_name through Str, so an untranslated key is shown as is; "" for
        /// an unknown weapon.
        /// </summary>
        public static string GetWeaponName(int weaponId)
        {
            Weapon weapon = GetWeapon(weaponId);
            if (weapon != null)
                return Str(weapon.weaponName);
            return "";
        }

        /// <summary>
        /// Returns the addition column of the weapon, or 0 when it is unknown.
        /// </summary>
        public static int GetWeaponAddition(int weaponId)
        {
            Weapon weapon = GetWeapon(weaponId);
            if (weapon != null)
                return weapon.addition;
            return 0;
        }

        /// <summary>
        /// Reads ct_weapon_forge, keyed by weaponId. All listed columns, including rate and the
        /// five colour costs, must be integers.
        /// </summary>
        private void LoadWeaponForge()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_weapon_forge");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                WeaponForge item = new WeaponForge();
                item.weaponId = id;
                item.multiple = int.Parse(val["multiple"]);
                item.rate = int.Parse(val["rate"]);
                item.diamond = int.Parse(val["diamond"]);
                item.purple = int.Parse(val["purple"]);
                item.blue = int.Parse(val["blue"]);
                item.yellow = int.Parse(val["yellow"]);
                item.red = int.Parse(val["red"]);
                item.raw = int.Parse(val["raw"]);
                item.scoreMultiple = int.Parse(val["score_multiple"]);
                weaponForges.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the forge row for a weapon id, or null.
        /// </summary>
        public static WeaponForge GetWeaponForge(int weaponId)
        {
            if (inst.weaponForges.ContainsKey(weaponId))
                return inst.weaponForges[weaponId];
            return null;
        }
        /// <summary>
        /// Reads ct_weapon_unlock. The weapon_unlock column becomes nextWeaponId and the first
        /// column is the current weapon id.
        /// </summary>
        private void LoadWeaponUnlock()
        {
            Dictionary<string, Dictionary<string, string>> rs = LoadRawTable("ct_weapon_unlock");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in rs)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;
                WeaponUnlock item = new WeaponUnlock();
                item.weaponId = id;
                item.nextWeaponId = int.Parse(val["weapon_unlock"]);
                item.unlockCost = int.Parse(val["unlock_cost"]);
                item.unlockAward = int.Parse(val["unlock_award"]);
                weaponUnlocks.Add(id, item);
            }
        }
        /// <summary>
        /// Returns the unlock row for the current weapon id, or null.
        /// </summary>
        public static WeaponUnlock GetWeaponUnlock(int weaponId)
        {
            if (inst.weaponUnlocks.ContainsKey(weaponId))
                return inst.weaponUnlocks[weaponId];
            return null;
        }

        //宝匣
        private void LoadConfigWing()
        {
            // Reads ct_wing, keyed by wing id. ui_scale is the only float and uses
            // InvariantCulture, skill_switch and permanent are integers, and the rest stays text.
            Dictionary<string, Dictionary<string, string>> lr = LoadRawTable("ct_wing");
            foreach (KeyValuePair<string, Dictionary<string, string>> pair in lr)
            {
                int id = int.Parse(pair.Key);
                Dictionary<string, string> val = pair.Value;

                ConfigWing item = new ConfigWing();
                item.wingId = id;
                item.wingIcon = val["wing_icon"];
                item.name = val["name"];
                item.namePicture = val["name_picture"];
                item.skillDescribe = val["skill_describe"];
                item.skillSwitch = int.Parse(val["skill_switch"]);
                item.permanent = int.Parse(val["permanent"]);
                item.wingPicture = val["wing_picture"];
                item.wingSpine = val["wing_spine"];
                item.obtain = val["obtain"];
                item.ui_scale = float.Parse(val["ui_scale"], CultureInfo.InvariantCulture);

                configWingsDic.Add(id, item);
            }
        }

        /// <summary>
        /// Returns the wing row for an id, or null.
        /// </summary>
        public static ConfigWing GetConfigWing(int wingId)
        {
            if (inst.configWingsDic.ContainsKey(wingId))
                return inst.configWingsDic[wingId];
            return null;
        }
        /// <summary>
        /// Starts as an empty Config, so dictionary lookups made before Init return their not-found
        /// values instead of throwing. Init replaces it with a loaded instance.
        /// </summary>
        private static Config inst = new Config();
    }
}
