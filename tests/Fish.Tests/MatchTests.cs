/*
 * Tests drive a table's timed events by pushing server JSON commands through the fake game server.
 * Each test waits frame by frame for the views those commands open, then compares texts, sprites
 * and the user's gold. Push parses the JSON text and hands the object to servers.Game. Log
 * captures Console output for the test's life, so each test can end by asserting that no error
 * line was printed. Tests that swap static hooks (bullets, catches, clock) or change shared model
 * state restore them in finally, since statics outlive a test.
 */
using System.Linq;
using System.Text.Json.Nodes;
using FishServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The timed events of a table: the room match, the arena, the golden pig and the treasure map.</summary>
    public class MatchTests
    {
        /// <summary>
        /// The JSON must parse to an object; AsObject throws for arrays or values.
        /// </summary>
        internal static void Push(LoginTests.Servers servers, string json)
        {
            servers.Game.Push(JsonNode.Parse(json).AsObject());
        }

        /// <summary>What the client and the server print while it lives; none of it may be an error.</summary>
        internal sealed class Log : System.IDisposable
        {
            /// <summary>
            /// The writer in place at construction is kept so Dispose can put it back; nested Logs
            /// would restore in reverse order.
            /// </summary>
            private readonly System.IO.TextWriter console = System.Console.Out;
            private readonly System.IO.StringWriter output = new System.IO.StringWriter();

            public Log()
            {
                // TextWriter.Synchronized serializes writes, so lines from several threads don't
                // corrupt the StringWriter.
                System.Console.SetOut(System.IO.TextWriter.Synchronized(output));
            }

            public string Errors()
            {
                // Keeps only lines starting with "Exception" or "Error" or containing " failed: ",
                // joined by newlines. An empty string means none, which is what the tests assert.
                return string.Join("\n", output.ToString().Split('\n').Where(line => line.StartsWith("Exception") || line.StartsWith("Error") || line.Contains(" failed: ")));
            }

            public void Dispose()
            {
                System.Console.SetOut(console);
            }
        }

        /// <summary>
        /// Unity's FindObjectOfType returns null when no active object of type T is loaded;
        /// inactive ones are skipped.
        /// </summary>
        private static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        [Fact]
        public void RoomMatchCountsDownRunsWithItsTargetsScoresAndRanksAndEndsWithTheTablesRankingAndItsRewardOnce()
        {
            using Log log = new Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = TableTests.Seated(servers, 1000);

            // Info gives 90 seconds, but the countdown that follows gives 60, and "01:00" on the
            // enter panel comes from that 60.
            Push(servers, "{\"cmd\":\"cmtbMatch_info\",\"matchConfigId\":1,\"level\":1,\"matchState\":0,\"timerLeft\":90}");
            Push(servers, "{\"cmd\":\"cmTbMatch_countDownStart\",\"timerLeft\":60}");
            Fixture.FramesUntil(() => Find<RoomMatchBeforeStart>() != null && Find<RoomMatchBeforeStart>().gameObject.activeSelf);
            RoomMatchMain main = Find<RoomMatchMain>();
            Assert.Contains("01:00", main.enter.textTime.text);
            Assert.Contains("激光I", main.enter.textReward.text);
            Assert.True(main.banner.gameObject.activeSelf);

            // timeLong 300 seconds shows as "05:00". Config 1's targets are fish 103, 104 and 105,
            // and the first is worth "5分".
            Push(servers, "{\"cmd\":\"cmTbMatch_start\",\"timeLong\":300}");
            Fixture.FramesUntil(() => main.title.gameObject.activeSelf);
            Assert.Equal(new[] { "103", "104", "105" }, new[] { main.title.fish1, main.title.fish2, main.title.fish3 }.Select(f => f.sprite.name));
            Assert.Equal("5分", main.title.score1.text);
            Assert.Equal("05:00", main.title.textTime.text);

            // The wait is on the rank list, the later push. With len 2 only two rank cells are
            // filled, so the third stays hidden.
            Push(servers, "{\"cmd\":\"cmTbMatch_score\",\"userId\":1,\"rank\":2,\"score\":40}");
            Push(servers, "{\"cmd\":\"cmTbMatch_rank\",\"rankList\":[{\"index\":1,\"rank\":2,\"score\":40},{\"index\":2,\"rank\":1,\"score\":90}],\"loc\":1,\"len\":2}");
            RoomMatchRank rank = main.rank.GetComponent<RoomMatchRank>();
            Fixture.FramesUntil(() => rank._lastLoc == 1);
            Assert.Equal("40", main.score.textScores[0].text);
            Assert.True(main.score.scores[0].gameObject.activeSelf);
            Assert.Equal(new[] { "2", "1" }, rank.rankList.Take(2).Select(c => c.textRank.text));
            Assert.False(rank.rankList[2].gameObject.activeSelf);

            // The match's data again, during the match, shows on the same main panel.
            bool ready = false;
            System.Action<object[]> onReady = args => ready = true;
            EventCenter.Listen("show_rmatch_data_ready", onReady);
            // Info again, now in the match. Its ready event must not build a second main panel,
            // which the single RoomMatchMain checks.
            Push(servers, "{\"cmd\":\"cmtbMatch_info\",\"matchConfigId\":1,\"level\":1,\"matchState\":1,\"isInMatch\":true,\"timeLong\":300,\"ranks\":[{\"sid\":1,\"sc\":40}]}");
            Fixture.FramesUntil(() => ready);
            EventCenter.Ignore("show_rmatch_data_ready", onReady);
            Assert.Same(main, Assert.Single(UnityEngine.Object.FindObjectsOfType<RoomMatchMain>()));

            // The end window shows the rank reward 80000 and the table-rank reward 20000, and the
            // score panel is hidden.
            Push(servers, "{\"cmd\":\"cmTbMatch_end\",\"rank\":2,\"score\":60,\"tableRank\":1,\"nextTime\":\"20:00\",\"rankList\":[{\"id\":\"Nemo\",\"rank\":1,\"score\":90},{\"id\":\"Me\",\"rank\":2,\"score\":60}]}");
            Fixture.FramesUntil(() => Find<RoomMatchEnd>() != null);
            RoomMatchEnd end = Find<RoomMatchEnd>();
            Assert.Equal("第2名", end._fntRankAll.text);
            Assert.Equal("金币*80000", end._myRewardFnt.text);
            Assert.Equal("金币*20000", end._rankTableReward.text);
            Assert.Equal(new[] { "Nemo", "Me" }, end._endList.content.GetComponentsInChildren<RoomMatchEndCell>().Select(c => c.textName.text));
            Assert.False(main.score.gameObject.activeSelf);

            // What the window shows is paid: the rank's 80000 and the table's 20000.
            long before = user.Gold;
            // The button pays both shown amounts. A second claim through NetSender is answered by
            // the box and leaves gold unchanged, so the reward is paid once.
            end.OnBtnReward();
            Fixture.FramesUntil(() => UI.popup.GetComponentInChildren<GameRewardView>() != null);
            Assert.NotNull(UI.popup.GetComponentInChildren<GameRewardView>());
            Assert.Equal(before + 80000 + 20000, user.Gold);
            NetSender.RoomMatchReward();
            Fixture.FramesUntil(() => LoginTests.BoxText() != null);
            Assert.Equal("奖励已领取", LoginTests.BoxText());
            Assert.Equal(before + 80000 + 20000, user.Gold);
            Assert.Equal("", log.Errors());
        }

        [Fact]
        public void HighRoomMatchRunsWithItsOwnTargetsAndPaysTheRewardItsEndWindowShowsForTheRank()
        {
            using Log log = new Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = TableTests.Seated(servers, 1000);

            // Level 2 on config 2, with countdown and start pushed at once. Its targets are 104,
            // 105 and 1502.
            Push(servers, "{\"cmd\":\"cmtbMatch_info\",\"matchConfigId\":2,\"level\":2,\"matchState\":0,\"timerLeft\":90}");
            Push(servers, "{\"cmd\":\"cmTbMatch_countDownStart\",\"timerLeft\":60}");
            Push(servers, "{\"cmd\":\"cmTbMatch_start\",\"timeLong\":300}");
            Fixture.FramesUntil(() => Find<RoomMatchMain>() != null && Find<RoomMatchMain>().title.gameObject.activeSelf);
            RoomMatchMain main = Find<RoomMatchMain>();
            Assert.Equal(new[] { "104", "105", "1502" }, new[] { main.title.fish1, main.title.fish2, main.title.fish3 }.Select(f => f.sprite.name));

            // Rank 3 shows 500000, and the first end-list cell shows rank 1's item reward.
            Push(servers, "{\"cmd\":\"cmTbMatch_end\",\"rank\":3,\"score\":60,\"tableRank\":2,\"nextTime\":\"20:00\",\"rankList\":[{\"id\":\"Nemo\",\"rank\":1,\"score\":90}]}");
            Fixture.FramesUntil(() => Find<RoomMatchEnd>() != null);
            RoomMatchEnd end = Find<RoomMatchEnd>();
            Assert.Equal("金币*500000", end._myRewardFnt.text);
            Assert.Equal("激光III*1", end._endList.content.GetComponentInChildren<RoomMatchEndCell>().textReward.text);

            long before = user.Gold;
            end.OnBtnReward();
            Fixture.FramesUntil(() => UI.popup.GetComponentInChildren<GameRewardView>() != null);
            // Gold rises by exactly the shown 500000, so table rank 2 adds nothing here.
            Assert.Equal(before + 500000, user.Gold);
            Assert.Equal("", log.Errors());
        }
            [Fact]
        public void ArenaLobbyListsTheDaysResultsEnterTheMatchWhoseBulletsRunOutWarnsAndEndsWithItsPlaceAndTheRewardOfItsTierClaimedFromTheList()
        {
            using Log log = new Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            // The day's second entry: the 1000-fold weapon, the gold and the ticket's diamonds.
            UserState user = LobbyTests.Returning(2132, 100000, false, 20);
            // Entered today already, so this entry is the second one and costs the ticket's
            // diamonds, the 20 given above, which reach 0 once entered.
            user.ArenaRewards.Clear();
            user.ArenaTopScore = 0;
            user.ArenaEntered = System.DateTime.Today;
            // Another player's results: yesterday's best, and today's above any match of three bullets.
            System.DateTime yesterday = System.DateTime.Today.AddDays(-1);
            UserState other = UserState.Get(1);
            other.ArenaScores[yesterday] = 5200;
            other.ArenaScores[System.DateTime.Today] = 1000000;
            user.ArenaScores.Clear();
            user.ArenaScores[yesterday] = 300;
            // The player's own first match of the day, which does not count against his second.
            user.ArenaScores[System.DateTime.Today] = 999999;
            // The static hooks are saved for finally: three bullets per match, every shot catches,
            // and the clock at noon inside 09:00--24:00.
            int bullets = Matches.ArenaBullets;
            System.Func<int, bool> catches = Table.Catches;
            System.Func<System.DateTime> clock = Matches.Clock;
            Matches.ArenaBullets = 3;
            Table.Catches = multiple => true;
            Matches.Clock = () => System.DateTime.Today.AddHours(12);
            try
            {
                // The lobby the server opens shows the player's best of the day and its place.
                Push(servers, "{\"cmd\":\"match_info\",\"matchId\":1}");
                Fixture.FramesUntil(() => Find<ArenaMain>() != null);
                ArenaMain main = Find<ArenaMain>();
                Fixture.Frames(1);
                // Rank "2" because the other player's 1000000 today beats the player's 999999.
                Assert.Equal(new[] { "09:00--24:00", "30", "999999", "2" }, new[] { main.matchTime.text, main.bullets.text, main.topScore.text, main.rank.text });
                main.OnBtnKing();
                Fixture.FramesUntil(() => Find<ArenaKing>() != null);
                Transform champion = Find<ArenaKing>().list.GetChild(0);
                // The champion row is yesterday's best: the other player's 5200 over the player's
                // 300.
                Assert.Equal(new[] { yesterday.ToString("yyyy-MM-dd"), other.Name, "5200" }, new[] { "date", "name", "score" }.Select(t => champion.Find(t).GetComponent<Text>().text));
                main.OnBtnYesterday();
                Fixture.FramesUntil(() => Find<ArenaYest>() != null);
                // Yesterday the player was second with 300, and the list holds both players.
                Assert.Equal(new[] { "2", "300" }, new[] { Find<ArenaYest>().myRank.text, Find<ArenaYest>().myScore.text });
                Assert.Equal(2, Find<ArenaYest>().list.childCount);

                main.OnBtnEnter();
                Fixture.FramesUntil(() => Game.playing && Find<ArenaGame>() != null && Object.FindObjectsOfType<FishView>().Length > 0);
                Assert.True(Arena.inArena);
                Assert.Equal(0, user.Diamond);
                Text left = Find<ArenaGame>().transform.Find("bullets").GetComponent<Text>();
                Assert.Equal("30", left.text);
                // Holding the mouse at screen centre fires until the bullets run out. Releasing it
                // afterwards keeps later tests from firing.
                Input.SetMouse(true, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
                Fixture.FramesUntil(() => Arena.leftBullet == 0);
                Input.SetMouse(false, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
                Assert.Equal("0", left.text);
                Assert.NotNull(Find<ArenaBulletUseUp>());

                Push(servers, "{\"cmd\":\"match_end_notify\",\"result\":{\"minutesLeft\":5}}");
                Fixture.FramesUntil(() => Find<ArenaNearlyEnd>() != null);
                Assert.Equal("5", Find<ArenaNearlyEnd>().textMinute.text);

                // Place 2 again: no three-bullet match can pass the other's 1000000.
                Fixture.FramesUntil(() => Find<ArenaEnd>() != null);
                ArenaEnd end = Find<ArenaEnd>();
                Assert.Equal("2", end.rank.text);
                Assert.Equal(user.ArenaTopScore.ToString(), end.score.text);
                Assert.Equal("x" + Config.GetArenaReward(2).reward_number, end.rewardNum.text);
                // Only the match's bullets were charged; what they caught is the score.
                Assert.Equal(100000 - 3 * long.Parse(Table.Column("ct_weapon", "2132", 1)) + 1000L * user.ArenaTopScore, user.Gold);

                end.OnBtnClose();
                Fixture.FramesUntil(() => Find<LobbyMode>() != null);
                // The lobby is reopened to reach the reward list. Its first item is today's, whose
                // claim pays ArenaRewards[0].Gold and then shows "claimed".
                Push(servers, "{\"cmd\":\"match_info\",\"matchId\":1,\"topScore\":0,\"rank\":0}");
                Fixture.FramesUntil(() => Find<ArenaMain>() != null);
                Find<ArenaMain>().OnBtnReward();
                Fixture.FramesUntil(() => Find<ArenaReward>() != null);
                long before = user.Gold;
                Transform item = Find<ArenaReward>().list.GetChild(0);
                Assert.Equal(System.DateTime.Today.ToString("yyyy-MM-dd"), item.Find("date").GetComponent<Text>().text);
                item.Find("btn_claim").GetComponent<Button>().onClick.Invoke();
                // `!item` is Unity's test for a destroyed object, so the wait ends whether the row
                // hides its button or is rebuilt.
                Fixture.FramesUntil(() => !item.Find("btn_claim").gameObject.activeSelf || !item);
                Assert.Equal(before + user.ArenaRewards[0].Gold, user.Gold);
                Assert.True(Find<ArenaReward>().list.GetChild(0).Find("claimed").gameObject.activeSelf);
                Assert.NotNull(UI.popup.GetComponentInChildren<GameRewardView>());
            }
            finally
            {
                // Hooks and arena state go back even when an assert fails, so later tests see the
                // real bullets, catches and clock.
                Matches.ArenaBullets = bullets;
                Table.Catches = catches;
                Matches.Clock = clock;
                user.ArenaEntered = default;
                user.ArenaScores.Clear();
                other.ArenaScores.Clear();
                Arena.inArena = false;
                Arena.leftBullet = 0;
            }
            // Checked after the finally, so it runs only when the body passed.
            Assert.Equal("", log.Errors());
        }

        /// <summary>
        /// Each call fails a different check, in order: weapon 2131 below the 1000-fold one; gold
        /// 99999 below 100000; hour 8 before opening; 23.75 (23:45) past the 23:30 cutoff; then a
        /// second entry with only 19 diamonds.
        /// </summary>
        [Fact]
        public void ArenaEntryIsRefusedOutsideItsHoursBelowItsWeaponOrGoldOrASecondTimeWithoutTheTicket()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Returning(2131, 100000, false, 19);
            System.Func<System.DateTime> clock = Matches.Clock;
            // The box that tells why, then closed.
            string Refusal(double hour)
            {
                Matches.Clock = () => System.DateTime.Today.AddHours(hour);
                ArenaMain.MatchEnter();
                Fixture.FramesUntil(() => LoginTests.BoxText() != null);
                string text = LoginTests.BoxText();
                // The box is destroyed so the next call's wait sees its own box, not this one.
                Object.DestroyImmediate(GameObject.Find("MessageBox/message_box"));
                return text;
            }
            try
            {
                Assert.Equal("报名参加大奖赛，您需要先解锁1000倍炮台哦~", Refusal(12));
                user.Weapon = 2132;
                user.Gold = 99999;
                Assert.Equal("非常抱歉，您需要持有至少100000金币才能报名参加大奖赛哦~", Refusal(12));
                user.Gold = 100000;
                Assert.Equal("比赛时间为每日 09:00--24:00，报名截止时间23：30，请您准时参赛赢大奖！", Refusal(8));
                Assert.Equal("抱歉，比赛报名截止时间为23:30，请您准时参赛赢大奖哦！", Refusal(23.75));
                user.ArenaEntered = System.DateTime.Today;
                Assert.Equal("非常抱歉，您再次报名需要的钻石不足，无法参赛。", Refusal(12));
                // A refused entry charges nothing: the 19 diamonds remain.
                Assert.Equal(19, user.Diamond);
            }
            finally
            {
                Matches.Clock = clock;
                user.ArenaEntered = default;
            }
        }
            [Fact]
        public void GoldenPigComesWithItsTitleAndItsKillSpinsTheSlotThatLandsTheChipsThenTheLuckyPanelAndTheEndTakesTheTitle()
        {
            using Log log = new Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            TableTests.Seated(servers, 1000);
            // The view has shown the stage it found on entering.
            Fixture.Frames(70);
            // State 0 with an empty pool, then the start opens the coming view and the pig title.
            Push(servers, "{\"cmd\":\"goldenPigInfo\",\"state\":0,\"pool\":0}");
            Push(servers, "{\"cmd\":\"game_gold_pig_start\"}");
            Fixture.FramesUntil(() => Find<GoldenPigComing>() != null);
            Assert.True(GoldenPig.inst.inGoldenPig);
            Assert.NotNull(UI.view.Find("pig_title"));

            long gold = HandlerPlayerProperty.inst.gold;
            // The first fish found is used as the killed pig; the kill reward is 5000 chips for
            // seat 1.
            int fishId = Find<FishView>().fishId;
            Push(servers, "{\"cmd\":\"game_golden_pig_kill_reward\",\"code\":0,\"seatId\":1,\"fishId\":" + fishId + ",\"rewardChip\":5000}");
            Fixture.FramesUntil(() => Find<GoldenPigSlot>() != null);
            GoldenPigSlot slot = Find<GoldenPigSlot>();
            // The wait also ends if the slot is destroyed first; the slot shows the gain string
            // for 5000.
            Fixture.FramesUntil(() => !slot || slot.rewardNum.text != "");
            Assert.Equal(Utils.GetGainNumberString(5000), slot.rewardNum.text);
            Assert.Equal(gold + 5000, HandlerPlayerProperty.inst.gold);
            // The kill removes the title, and gold has risen by exactly 5000.
            Assert.Null(UI.view.Find("pig_title"));
            Fixture.FramesUntil(() => Find<GoldenPigLucky>() != null);
            Fixture.Frames(1);
            Assert.Equal(Utils.GetGainNumberString(5000), Find<GoldenPigLucky>().rewardNum.text);

            // The end leaves the pig event and resets its state to 0.
            Push(servers, "{\"cmd\":\"game_gold_pig_end\"}");
            Fixture.FramesUntil(() => !GoldenPig.inst.inGoldenPig);
            Assert.Equal(0, GoldenPig.inst.goldPigState);
            Assert.Equal("", log.Errors());
        }

        [Fact]
        public void TreasureMapShowsEachSeatsRankAndItsFinishFliesTheRewardsToTheSeats()
        {
            using Log log = new Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            TableTests.Seated(servers, 1000);
            Push(servers, "{\"cmd\":\"cmptt_task_ready\"}");
            // Seat 1 ranks second, so the first text reads "2"; only seat 1's image is shown.
            Push(servers, "{\"cmd\":\"cmptt_task_rank\",\"ranks\":[{\"seatId\":1,\"rank\":2}]}");
            Fixture.FramesUntil(() => Find<TreasureRank>() != null && Find<TreasureRank>().textRanks[0].text == "2");
            TreasureRank rank = Find<TreasureRank>();
            Assert.True(TreasureTask.inTreasureTask);
            Assert.True(rank.images[0].gameObject.activeSelf);
            Assert.False(rank.images[1].gameObject.activeSelf);

            // The finish ends the task and hides the rank. It flies 3000 gold to seat 1's property
            // position, relative to the local seat, and 2 diamonds.
            Push(servers, "{\"cmd\":\"cmptt_task_finish\",\"rewards\":[{\"seatId\":1,\"gold\":3000,\"diamond\":2}]}");
            Fixture.FramesUntil(() => Find<TreasureGoldFly>() != null);
            Assert.False(TreasureTask.inTreasureTask);
            Assert.False(rank.images[0].gameObject.activeSelf);
            Assert.Equal(3000, Find<TreasureGoldFly>().gold);
            Assert.Equal(Position.GetPropertyPositionUI(Position.GetRelativeSeat(1)), Find<TreasureGoldFly>().ptTo);
            Assert.Equal(2, Find<TreasureDiamondFly>().count);
            // Frames let the flights run, so errors raised during them reach the log.
            Fixture.Frames(30);
            Assert.Equal("", log.Errors());
        }
            [Fact]
        public void EachOtherEventOfTheServerAtATableUpdatesItsModelAndRaisesItsEventWithoutError()
        {
            using Log log = new Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            TableTests.Seated(servers, 1000);
            (string json, string evt, System.Func<bool> done)[] events =
            {
                ("{'cmd':'fish_benefits_countdown','seconds':30,'chip':1000}", "benefit_countdown", () => true),
                ("{'cmd':'miniGame_info'}", null, () => MiniGame.Inst.info != null),
                ("{'cmd':'game_discount_gift_bkrpt','needLottery':false,'showType':0}", null, () => DoleData.inst.info != null),
                ("{'cmd':'game_pop_tu_cao','source':1}", null, () => (int)Rating.source == 1),
                ("{'cmd':'game_get_artifact_upgrade_conf','dict':{'a':1},'desc':'d'}", null, () => (int?)ArtifactData.config?["a"] == 1),
                ("{'cmd':'game_notify_monopoly_info','spinBarValue':1,'spinBarTotal':5,'spinLeft':2}", "evt_monopoly_info", () => MonopolyData.spinLeft == 2),
                ("{'cmd':'game_notify_pirate_info','itemCount':3,'itemTotalCount':10,'fishId':5}", null, () => GameCorsairData.inst.itemCount == 3),
                ("{'cmd':'new_user_envelopes_info','isOpen':1,'needCostChip':500}", null, () => NewbieReward.isShowNewbieTask),
                ("{'cmd':'message_receive','msgGiftItems':[{'id':101,'count':100}]}", null, () => UI.popup.GetComponentInChildren<GameRewardView>() != null),
                ("{'cmd':'game_get_free_coin_info','freeCoinCounter':60,'rouletteCounter':1,'diceCounter':1,'freeCoinGain':10}", "free_coin_info", () => ActivityFreeCoin.inst.coinSeconds == 60),
                ("{'cmd':'daily_quest_update','totalValue':40,'list':[],'gotReward':[1]}", null, () => ActivityDailyTask.inst.activeValue == 40),
                ("{'cmd':'game_grow_up_fund_list','code':0,'isUnlock':1,'gunUpReward':[],'growUpFundReward':[]}", "evt_grow_up_update", () => ActivityGrowthBigGift.inst.isUnlock),
                ("{'cmd':'fortune_boss_update','level':2,'type':1,'value':50,'maxValue':100}", "god_of_wealth_up", () => Handler.inst.godOfWealthLevel == 2),
                ("{'cmd':'game_big_nian_ready','bigNianVersion':1,'leftTs':60}", "big_monster_ready", () => NianMonster.inst.bigNianStat == 1),
                ("{'cmd':'boss_warning'}", null, () => true),
                ("{'cmd':'tide_warning'}", null, () => true),
                ("{'cmd':'dragonKing_ballSkillEffect','level':2}", null, () => true),
                ("{'cmd':'game_get_pinball_info','ballNum':2,'chipNum':100,'bucketPool':[1,2]}", "evt_ballinko_show", () => Ballinko.inst.ballNum == 2),
                ("{'cmd':'game_weapon_privilege'}", "weapon_privilege", () => true),
            };
            try
            {
                foreach ((string json, string evt, System.Func<bool> done) in events)
                {
                    // Starts true when no event is expected, so only the model check gates the
                    // wait.
                    bool raised = evt == null;
                    System.Action<object[]> heard = args => raised = true;
                    if (evt != null)
                    {
                        EventCenter.Listen(evt, heard);
                    }
                    // Cases are written with single quotes and turned into JSON quotes here, so no
                    // value may contain a single quote.
                    Push(servers, json.Replace('\'', '"'));
                    Fixture.FramesUntil(() => raised && done());
                    if (evt != null)
                    {
                        EventCenter.Ignore(evt, heard);
                    }
                    // The JSON is the failure message, naming the case that stalled.
                    Assert.True(raised && done(), json);
                }
                Fixture.Frames(10);
            }
            finally
            {
                // Statics the cases changed go back to their defaults for later tests.
                Rating.source = 0;
                ArtifactData.config = null;
                ArtifactData.desc = null;
                MonopolyData.spinLeft = 0;
                NewbieReward.isShowNewbieTask = false;
                Handler.inst.godOfWealthLevel = 1;
                Ballinko.inst.ballNum = 0;
            }
            Assert.Equal("", log.Errors());
        }
    }
}
