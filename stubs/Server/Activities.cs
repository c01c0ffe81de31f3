// Stand-in of the game server's activities: the list of those running (activity_fish_update, sent
// when the client asks what changed), the magic box (one draw for each day with 30 yuan paid), the
// pearl gift (caught fish drop pearls towards a task whose reward, gold, items, diamonds or the
// pinball's balls, is claimed once it is full; a
// bankrupt player is offered a gift pack for conch, and a free one once that is bought), the shark
// hunt (torpedoes claimed once a day by VIP level, bought for conch or dropped by caught fish: a
// boss its five, a small fish one, one catch in a hundred; fired at one shark whose HP all players
// wear down, ranked by the damage each player did and by each day's best single hits), sharing
// (what to share and its daily reward) and the lucky strike (a draw and a box, not open while it
// does not run; eggs bought for conch).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Activities
    {
        /// <summary>A player's part in the activities.</summary>
        public class Progress
        {
            /// <summary>Torpedoes held, the day they were last claimed, the damage done and each day's best hit.</summary>
            public int Torpedoes;
            public DateTime TorpedoesClaimed;
            public int Damage;
            public readonly Dictionary<DateTime, int> BestHits = new Dictionary<DateTime, int>();
            /// <summary>The magic box's positions drawn, and the day of its last draw and the draws of that day.</summary>
            public readonly List<int> MagicDrawn = new List<int>();
            public DateTime MagicDay;
            public int MagicDraws;
            /// <summary>The pearl task under way and its pearls.</summary>
            public int PearlTask;
            public int Pearls;
            /// <summary>The bankrupt gift packs bought and whether the free one was taken.</summary>
            public int BankruptBought;
            public bool BankruptFree;
            /// <summary>The day the share reward was last taken.</summary>
            public DateTime Shared;
            /// <summary>The pinball's balls, won from the pearl gift.</summary>
            public int Balls;
        }

        /// <summary>The shark's HP, shared by every player.</summary>
        public const int SharkHp = 1000000;
        public static int sharkHp = SharkHp;
        private const int TorpedoDamage = 2000;
        private const long TorpedoGold = 10000;
        private const int TorpedoConch = 60;
        /// <summary>Torpedoes claimed each day by VIP level (0, 1, 2, ...), and dropped by fish of each kind.</summary>
        private static readonly int[] DailyTorpedoes = { 1, 2, 3, 5 };
        private static readonly Dictionary<string, int> FishDrops = new Dictionary<string, int> { { "boss", 5 }, { "small", 1 } };

        /// <summary>Whether a small fish's catch drops its torpedo: one in a hundred (a test may decide).</summary>
        public static Func<bool> SmallDrops = () => random.Next(100) == 0;
        private static readonly Random random = new Random();

        /// <summary>The magic box's prizes by position (1-16): "user:chip", "user:diamond" or "item:1" + the item id.</summary>
        private static readonly (string Name, int Count)[] MagicPrizes =
        {
            ("user:chip", 5000), ("item:13101", 2), ("user:diamond", 10), ("item:13102", 2), ("user:chip", 20000), ("item:13104", 1),
            ("item:13103", 1), ("user:diamond", 50), ("item:13101", 5), ("item:13106", 1), ("user:chip", 100000), ("item:13102", 5),
            ("item:13110", 1), ("user:diamond", 100), ("item:13554", 1), ("item:13555", 1),
        };

        /// <summary>The pearl tasks in turn: pearls needed and the reward.</summary>
        private static readonly (int Need, string Name, int Count)[] PearlTasks = { (5, "user:chip", 5000), (10, "item:13101", 3), (20, "user:diamond", 20), (30, "gangzhu", 3) };

        /// <summary>The pinball's buckets: the chips each pays.</summary>
        public static readonly int[] BallBuckets = { 100, 500, 1000, 5000, 1000, 500, 100 };

        /// <summary>The bankrupt gift: the pack sold for conch (its limit) and the free one.</summary>
        public const string BankruptPack = "TY28PG006010001";
        private const string BankruptFreePack = "TY28PGFREE00001";
        private const int BankruptConch = 60;
        private const long BankruptGold = 60000;

        public static void Register(GameServer server)
        {
            server.On("update_notify", (session, request) =>
            {
                session.Send("activity_fish_update", new JsonObject { ["info"] = Running() });
                session.Send("update_notify", new JsonObject { ["changes"] = new JsonArray() });
            });
            server.On("game_get_magicbox_info", (session, request) => session.Send("game_get_magicbox_info", MagicInfo(session.User)));
            server.On("game_get_magicbox_rewards", (session, request) => session.Send("game_get_magicbox_rewards", MagicRewards()));
            server.On("game_magicbox_slot", MagicDraw);
            server.On("game_peal_present_reward", PearlReward);
            server.On("game_peal_present_free_discount_rewards", BankruptFree);
            server.On("game_enterCNYDefend", (session, request) => session.Send("game_enterCNYDefend", Shark(session.User)));
            server.On("table_call2_enterCNYDefend", (session, request) => session.Send("game_enterCNYDefend", Shark(session.User)));
            server.On("game_hitNian", HitShark);
            server.On("game_getFirecracker", ClaimTorpedoes);
            server.On("game_buyFirecrackerByConch", BuyTorpedoes);
            server.On("game_getCNYRank", HeroRank);
            server.On("game_getCNYSingleDamageRank", DamageRank);
            server.On("get_share_info_get", (session, request) => session.Send("get_share_info_get", new JsonObject
            {
                ["code"] = 0,
                ["bossId"] = (int?)request["bossId"] ?? 0,
                ["title"] = "捕鱼大作战",
                ["contents"] = "一起来捕鱼",
                ["url"] = "https://fish.example/share?from=" + (string)request["shareFrom"],
                ["share_res_type"] = "html",
            }));
            server.On("get_share_info_share_complete_reward", ShareReward);
            server.On("game_lucky_strike_draw", (session, request) => session.Send("game_lucky_strike_draw", new JsonObject { ["res_code"] = LuckyStrikeCode(), ["type"] = (int?)request["type"] ?? 0 }));
            server.On("game_second_anniversary_lottery_lock_box_reward", (session, request) => session.Send("game_second_anniversary_lottery_lock_box_reward", new JsonObject { ["res_code"] = LuckyStrikeCode(), ["index"] = (int?)request["index"] ?? 0 }));
            server.On("game_second_anniversary_buy_egg", BuyEggs);
        }

        /// <summary>The activities running: the theme task, the shark hunt, the daily tasks and sharing.</summary>
        public static JsonArray Running()
        {
            string today = DateTime.Today.ToString("yyyyMMdd");
            return new JsonArray(
                new JsonObject { ["Id"] = "theme_task", ["isNew"] = 1, ["name"] = "双旦主题任务", ["info"] = new JsonObject() },
                new JsonObject
                {
                    ["Id"] = "狩猎大白鲨",
                    ["isNew"] = 0,
                    ["name"] = "狩猎大白鲨",
                    ["info"] = new JsonObject
                    {
                        ["startTime"] = today,
                        ["endData"] = DateTime.Today.AddDays(6).ToString("yyyyMMdd"),
                        ["show_rewards"] = new JsonArray(
                            new JsonObject { ["icon_cdn"] = "icon_gold", ["tips_name"] = "金币", ["tips_detail"] = "击中大白鲨得金币", ["subscript"] = "最高1亿", ["show_effects"] = true },
                            new JsonObject { ["icon_cdn"] = "icon_diamond", ["tips_name"] = "钻石", ["tips_detail"] = "伤害排行奖励", ["subscript"] = "x100", ["show_effects"] = false }),
                    },
                },
                new JsonObject { ["Id"] = "每日任务", ["isNew"] = 0, ["name"] = "每日任务", ["info"] = new JsonObject() },
                new JsonObject { ["Id"] = "share", ["isNew"] = 0, ["name"] = "分享有礼", ["info"] = new JsonObject() });
        }

        private static JsonObject Gift(int id, long count)
        {
            return new JsonObject { ["id"] = id, ["count"] = count };
        }

        /// <summary>Gives a prize named as the activities name it; gold and diamonds told by chg.</summary>
        private static void Give(Session session, string name, int count)
        {
            UserState user = session.User;
            if (name == "user:chip")
            {
                user.Gold += count;
            }
            else if (name == "user:diamond")
            {
                user.Diamond += count;
            }
            else if (name == "gangzhu")
            {
                user.Activity.Balls += count;
            }
            else
            {
                int id = int.Parse(name.Substring(6));
                user.Items[id] = user.Items.GetValueOrDefault(id) + count;
            }
            session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = new JsonObject { ["chip"] = user.Gold, ["diamond"] = user.Diamond } });
        }

        // ---- magic box ----

        private static JsonObject MagicInfo(UserState user)
        {
            Progress p = user.Activity;
            int yuan = 0;
            user.Paid.ForEach(x => yuan += x.When.Date == DateTime.Today ? x.Yuan : 0);
            bool paid = yuan >= 30;
            int left = (paid ? 1 : 0) - (p.MagicDay == DateTime.Today ? p.MagicDraws : 0);
            JsonArray canUse = new JsonArray(), used = new JsonArray();
            for (int pos = 1; pos <= MagicPrizes.Length; pos++)
            {
                (p.MagicDrawn.Contains(pos) ? used : canUse).Add(pos);
            }
            return new JsonObject
            {
                ["isOpen"] = true,
                ["isRoundEnd"] = canUse.Count == 0,
                ["hasGotSlotTime"] = paid,
                ["slotTimes"] = Math.Max(0, left),
                ["dayLeftSeconds"] = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds,
                ["canUsePos"] = canUse,
                ["usedPositions"] = used,
            };
        }

        private static JsonObject MagicRewards()
        {
            JsonArray list = new JsonArray();
            for (int i = 0; i < MagicPrizes.Length; i++)
            {
                list.Add(new JsonObject { ["pos"] = i + 1, ["reward"] = new JsonObject { ["name"] = MagicPrizes[i].Name, ["count"] = MagicPrizes[i].Count } });
            }
            return new JsonObject { ["rewardArr"] = list };
        }

        /// <summary>A draw, when one is left: a position not drawn yet, its prize given.</summary>
        private static void MagicDraw(Session session, JsonObject request)
        {
            UserState user = session.User;
            Progress p = user.Activity;
            JsonObject info = MagicInfo(user);
            JsonArray canUse = info["canUsePos"].AsArray();
            if ((int)info["slotTimes"] <= 0 || canUse.Count == 0)
            {
                return;
            }
            int pos = (int)canUse[new Random().Next(canUse.Count)];
            if (p.MagicDay != DateTime.Today)
            {
                p.MagicDay = DateTime.Today;
                p.MagicDraws = 0;
            }
            p.MagicDraws++;
            p.MagicDrawn.Add(pos);
            var prize = MagicPrizes[pos - 1];
            Give(session, prize.Name, prize.Count);
            session.Send("game_magicbox_slot", new JsonObject
            {
                ["slotResult"] = new JsonObject { ["pos"] = pos, ["reward"] = new JsonObject { ["name"] = prize.Name, ["count"] = prize.Count } },
            });
        }

        // ---- pearl gift ----

        private static JsonObject PearlTask(Progress p)
        {
            var task = PearlTasks[p.PearlTask % PearlTasks.Length];
            return new JsonObject
            {
                ["task_id"] = p.PearlTask + 1,
                ["current_peal_count"] = p.Pearls,
                ["require_peal_count"] = task.Need,
                ["items"] = new JsonArray(new JsonObject { ["name"] = task.Name, ["count"] = task.Count }),
            };
        }

        private static int PearlSeconds()
        {
            return (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
        }

        /// <summary>At a table: the pearl gift shows, with the task under way.</summary>
        public static void Seated(Session session)
        {
            session.Send("game_peal_present_open_check", new JsonObject { ["isOpen"] = true });
            session.Send("game_notify_peal_task_info", new JsonObject { ["fish_id"] = 0, ["drop_num"] = 0, ["countdown_sec"] = PearlSeconds(), ["taskInfo"] = PearlTask(session.User.Activity) });
        }

        /// <summary>A fish caught at the table drops a pearl towards the task.</summary>
        public static void Caught(Session session, int fishId)
        {
            Progress p = session.User.Activity;
            p.Pearls++;
            session.Send("game_notify_peal_task_info", new JsonObject { ["fish_id"] = fishId, ["drop_num"] = 1, ["countdown_sec"] = PearlSeconds(), ["taskInfo"] = PearlTask(p) });
        }

        /// <summary>A full task's reward, once; the next task keeps the pearls beyond it.</summary>
        private static void PearlReward(Session session, JsonObject request)
        {
            Progress p = session.User.Activity;
            var task = PearlTasks[p.PearlTask % PearlTasks.Length];
            bool success = (int?)request["task_id"] == p.PearlTask + 1 && p.Pearls >= task.Need;
            if (success)
            {
                p.Pearls -= task.Need;
                p.PearlTask++;
                Give(session, task.Name, task.Count);
            }
            session.Send("game_peal_present_reward", new JsonObject
            {
                ["success"] = success,
                ["rewards"] = new JsonArray(new JsonObject { ["name"] = task.Name, ["count"] = success ? task.Count : 0 }),
                ["countdown_sec"] = PearlSeconds(),
                ["task_info"] = PearlTask(p),
            });
        }

        /// <summary>A bankrupt player's offer: the pack for conch, bought at most once, and the free one after it.</summary>
        public static void Bankrupt(Session session)
        {
            Progress p = session.User.Activity;
            if (p.BankruptFree)
            {
                return;
            }
            JsonArray Items() => new JsonArray(
                new JsonObject { ["name"] = "user:chip", ["count"] = BankruptGold },
                new JsonObject { ["name"] = "item:13101", ["count"] = 5 },
                new JsonObject { ["name"] = "item:13102", ["count"] = 5 });
            session.Send("game_peal_present_discount_gift_info", new JsonObject
            {
                ["countdown"] = 1800,
                ["bankrupt_present"] = new JsonObject(),
                ["giftList"] = new JsonArray(
                    new JsonObject { ["product_id"] = BankruptPack, ["exchange_count"] = BankruptConch, ["buy_limit"] = 1, ["buy_count"] = p.BankruptBought, ["list"] = Items() },
                    new JsonObject { ["product_id"] = BankruptFreePack, ["exchange_count"] = 0, ["buy_limit"] = 1, ["buy_count"] = 0, ["list"] = Items() }),
            });
        }

        /// <summary>The bankrupt pack as the store sells it: its conch price while not bought, and what it gives.</summary>
        public static int BankruptPrice(UserState user)
        {
            return user.Activity.BankruptBought < 1 ? BankruptConch : -1;
        }

        public static JsonObject BankruptDeliver(UserState user)
        {
            user.Activity.BankruptBought++;
            user.Gold += BankruptGold;
            user.Items[3101] = user.Items.GetValueOrDefault(3101) + 5;
            user.Items[3102] = user.Items.GetValueOrDefault(3102) + 5;
            return new JsonObject { ["chip"] = BankruptGold, ["item:13101"] = 5, ["item:13102"] = 5 };
        }

        private static void BankruptFree(Session session, JsonObject request)
        {
            Progress p = session.User.Activity;
            if ((string)request["product_id"] != BankruptFreePack || p.BankruptBought < 1 || p.BankruptFree)
            {
                return;
            }
            p.BankruptFree = true;
            BankruptDeliver(session.User);
            p.BankruptBought--;
            session.Send("game_peal_present_free_discount_rewards", new JsonObject { ["countdown"] = 0, ["bankrupt_present"] = new JsonObject() });
        }

        // ---- shark hunt ----

        private static int DailyTorpedoesOf(UserState user)
        {
            return DailyTorpedoes[Math.Min(user.VipLevel, DailyTorpedoes.Length - 1)];
        }

        private static JsonObject Shark(UserState user)
        {
            JsonObject vip = new JsonObject(), drop = new JsonObject();
            for (int i = 0; i < DailyTorpedoes.Length; i++)
            {
                vip["vip" + i] = DailyTorpedoes[i];
            }
            foreach (KeyValuePair<string, int> kind in FishDrops)
            {
                drop[kind.Key] = kind.Value;
            }
            return new JsonObject
            {
                ["can_get_bfirecracker"] = DailyTorpedoesOf(user),
                ["isReceived"] = user.Activity.TorpedoesClaimed == DateTime.Today ? 1 : 0,
                ["big_firecrackers"] = user.Activity.Torpedoes,
                ["nian_hp"] = sharkHp,
                ["nian_full_hp"] = SharkHp,
                ["vipPrivilege"] = vip,
                ["fishDrop"] = drop,
            };
        }

        /// <summary>A hit of one or ten torpedoes: their damage to the shark (a new one comes when it dies) and their gold.</summary>
        private static void HitShark(Session session, JsonObject request)
        {
            UserState user = session.User;
            int count = (int?)request["hitCount"] ?? 1;
            if (count != 1 && count != 10 || user.Activity.Torpedoes < count)
            {
                session.Send("game_hitNian", new JsonObject { ["reason"] = 1 });
                return;
            }
            int damage = count * TorpedoDamage;
            user.Activity.Torpedoes -= count;
            user.Activity.Damage += damage;
            user.Activity.BestHits[DateTime.Today] = Math.Max(user.Activity.BestHits.GetValueOrDefault(DateTime.Today), damage);
            sharkHp = sharkHp > damage ? sharkHp - damage : SharkHp;
            user.Gold += count * TorpedoGold;
            session.Send("game_hitNian", new JsonObject
            {
                ["reason"] = 0,
                ["damage"] = -damage,
                ["rwx"] = new JsonArray(Gift(101, count * TorpedoGold)),
                ["artifactAddition"] = new JsonObject { ["itemId"] = 0, ["ratio"] = 0 },
            });
            session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = new JsonObject { ["big_firecrackers"] = user.Activity.Torpedoes } });
        }

        private static void ClaimTorpedoes(Session session, JsonObject request)
        {
            UserState user = session.User;
            int reason = user.Activity.TorpedoesClaimed == DateTime.Today ? 1 : 0;
            if (reason == 0)
            {
                user.Activity.TorpedoesClaimed = DateTime.Today;
                user.Activity.Torpedoes += DailyTorpedoesOf(user);
            }
            session.Send("game_getFirecracker", new JsonObject { ["reason"] = reason });
        }

        private static void BuyTorpedoes(Session session, JsonObject request)
        {
            UserState user = session.User;
            int count = (int?)request["buyCount"] ?? 0;
            int code = count < 1 || count > 999 ? 1 : user.Conch < count * TorpedoConch ? 2 : 0;
            if (code == 0)
            {
                user.Conch -= count * TorpedoConch;
                user.Activity.Torpedoes += count;
                session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = new JsonObject { ["conch"] = user.Conch } });
            }
            session.Send("game_buyFirecrackerByConch", new JsonObject { ["result"] = new JsonObject { ["code"] = code } });
        }

        /// <summary>The torpedoes a caught fish of that type (ct_fish) drops, added to the player's and to the catch's items.</summary>
        public static JsonArray Dropped(Session session, string fishType, JsonArray items)
        {
            UserState user = session.User;
            int count = fishType == "3" ? FishDrops["boss"] : fishType == "1" && SmallDrops() ? FishDrops["small"] : 0;
            if (count > 0)
            {
                user.Activity.Torpedoes += count;
                items.Add(new JsonObject { ["itemId"] = 3145, ["itemCount"] = count });
                session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = new JsonObject { ["big_firecrackers"] = user.Activity.Torpedoes } });
            }
            return items;
        }

        /// <summary>The players by a score, highest first, those above 0 only.</summary>
        private static List<UserState> Ranked(Func<UserState, int> score)
        {
            List<UserState> ranked = UserState.All().FindAll(u => score(u) > 0);
            ranked.Sort((a, b) => score(b).CompareTo(score(a)));
            return ranked;
        }

        /// <summary>The players of the hunt by damage, the rewards of the places, and the player's own.</summary>
        private static void HeroRank(Session session, JsonObject request)
        {
            UserState user = session.User;
            List<UserState> ranked = Ranked(u => u.Activity.Damage);
            JsonArray rows = new JsonArray();
            for (int i = 0; i < ranked.Count; i++)
            {
                rows.Add(new JsonObject { ["rank"] = i + 1, ["detail"] = new JsonObject { ["rankValue"] = ranked[i].Activity.Damage, ["headUrl"] = ranked[i].Purl, ["name"] = ranked[i].Name, ["vip"] = ranked[i].VipLevel } });
            }
            session.Send("game_getCNYRank", new JsonObject
            {
                ["myself"] = new JsonObject { ["rank"] = ranked.Contains(user) ? ranked.IndexOf(user) + 1 : -1, ["score"] = user.Activity.Damage },
                ["rankDatas"] = rows,
                ["rankRewardForClientShow"] = new JsonArray(
                    new JsonArray(new JsonObject { ["name"] = "item:13104", ["count"] = 10 }, new JsonObject { ["name"] = "item:13103", ["count"] = 5 }),
                    new JsonArray(new JsonObject { ["name"] = "item:13101", ["count"] = 20 })),
            });
        }

        /// <summary>A day's best single hits, as many as there are places rewarded.</summary>
        private static JsonArray DayRanks(DateTime day, int places)
        {
            JsonArray rows = new JsonArray();
            List<UserState> ranked = Ranked(u => u.Activity.BestHits.GetValueOrDefault(day));
            for (int i = 0; i < ranked.Count && i < places; i++)
            {
                rows.Add(new JsonObject { ["un"] = ranked[i].Name, ["score"] = ranked[i].Activity.BestHits[day] });
            }
            return rows;
        }

        /// <summary>Today's best single hits (the player's place among all) and yesterday's.</summary>
        private static void DamageRank(Session session, JsonObject request)
        {
            UserState user = session.User;
            JsonArray rewards = new JsonArray(
                new JsonObject { ["name"] = "user:diamond", ["count"] = 100 },
                new JsonObject { ["name"] = "user:diamond", ["count"] = 50 },
                new JsonObject { ["name"] = "user:chip", ["count"] = 50000 });
            List<UserState> today = Ranked(u => u.Activity.BestHits.GetValueOrDefault(DateTime.Today));
            session.Send("game_getCNYSingleDamageRank", new JsonObject
            {
                ["res"] = new JsonObject
                {
                    ["nowTs"] = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    ["ownScore"] = user.Activity.BestHits.GetValueOrDefault(DateTime.Today),
                    ["ownRank"] = today.IndexOf(user) + 1,
                    ["nowRanks"] = DayRanks(DateTime.Today, rewards.Count),
                    ["ysRanks"] = DayRanks(DateTime.Today.AddDays(-1), rewards.Count),
                    ["everydaySuperRewardForClientShow"] = rewards,
                },
            });
        }

        // ---- sharing and the lucky strike ----

        /// <summary>A share's reward of gold, once a day.</summary>
        private static void ShareReward(Session session, JsonObject request)
        {
            UserState user = session.User;
            int code = user.Activity.Shared == DateTime.Today ? 1 : 0;
            if (code == 0)
            {
                user.Activity.Shared = DateTime.Today;
                user.Gold += 2000;
            }
            session.Send("get_share_info_share_complete_reward", new JsonObject
            {
                ["code"] = code,
                ["giftItems"] = code == 0 ? new JsonArray(Gift(101, 2000)) : new JsonArray(),
            });
        }

        /// <summary>The lucky strike's answer to a draw or its box: -2 (not open) while it is not among the activities running.</summary>
        private static int LuckyStrikeCode()
        {
            foreach (JsonNode activity in Running())
            {
                if ((string)activity["Id"] == "lucky_strike")
                {
                    return 0;
                }
            }
            return -2;
        }

        /// <summary>Eggs for 60 conch each.</summary>
        private static void BuyEggs(Session session, JsonObject request)
        {
            UserState user = session.User;
            int count = (int?)request["buyCount"] ?? 0;
            int code = count < 1 ? 1 : user.Conch < count * 60 ? 2 : 0;
            if (code == 0)
            {
                user.Conch -= count * 60;
                user.Gold += count * 1000;
            }
            session.Send("game_second_anniversary_buy_egg", new JsonObject
            {
                ["code"] = code,
                ["res"] = new JsonObject { ["rewards"] = new JsonObject { ["101"] = count * 1000 }, ["eggCount"] = count },
            });
        }
    }
}
