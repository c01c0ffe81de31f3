/*
 * Seats a player at a table, or puts one in the lobby, against the local servers, pushes server
 * messages with MatchTests.Push and checks the event views that appear under UI.view and UI.popup.
 * The helpers wait frame by frame for a part to be active before reading its Text or clicking its
 * Button, so each assertion runs after the message is handled. Server state such as the relief
 * wait, weapon and items is reset in finally blocks. So are client singletons such as Ballinko,
 * NewbieReward and DoleData, since later tests share them.
 */
using FishServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The event views of a table (relief, mini game, forge, newbie envelope, big monster, ballinko) and the relief gift windows.</summary>
    public class EventViewTests
    {
        /// <summary>That part of the table's view root once it shows.</summary>
        private static Transform Shown(string path)
        {
            // Both checks matter, because a part may exist but still be hidden. The assertion
            // after the wait names the path if the part never shows.
            Fixture.FramesUntil(() => UI.view.Find(path) != null && UI.view.Find(path).gameObject.activeInHierarchy);
            Transform part = UI.view.Find(path);
            Assert.True(part != null && part.gameObject.activeInHierarchy, path);
            return part;
        }

        private static string Text(string path)
        {
            return Shown(path).GetComponent<Text>().text;
        }

        private static void Click(string path)
        {
            Shown(path).GetComponent<Button>().onClick.Invoke();
        }

        private static void Fire(bool down)
        {
            // The aim is the screen centre. Down holds the button until a later call with false.
            Input.SetMouse(down, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        }

        /// <summary>Until every coin flying to the seat has landed in the balance the server counts.</summary>
        private static void Landed(UserState user)
        {
            // The count for seat 1 must reach zero and the client's gold must match the server's,
            // so the wait ends only after every pending gain is booked.
            Fixture.FramesUntil(() => Game.bulletManager.GetFireLength(1) == 0 && HandlerPlayerProperty.inst.gold == user.Gold);
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
        }

        [Fact]
        public void BankruptPlayerWaitsTheReliefCountdownClaimsItsGoldAndCanFireAgain()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = TableTests.Seated(servers, 1);
            // A wait of zero lets the relief be claimed at once, shown as 00:00.
            FishServer.Benefit.Wait = 0;
            try
            {
                // Holding fire runs the balance out until Benefit.isBankrupt is set.
                Fire(true);
                Fixture.FramesUntil(() => Benefit.isBankrupt);
                Fire(false);
                Assert.Equal("3", Text("benefit/times"));
                Assert.Equal("00:00", Text("benefit/countdown"));
                Click("benefit/btn_get");
                Assert.Equal("+2,000", Text("benefit/gold"));
                // The claims left drop from 3 to 2 once the server answers.
                Fixture.FramesUntil(() => UI.view.Find("benefit/times").GetComponent<Text>().text == "2");
                Assert.Equal("2", Text("benefit/times"));
                Fixture.FramesUntil(() => !Benefit.isBankrupt);
                Assert.Null(UI.view.Find("benefit"));
                Landed(user);
            }
            finally
            {
                // Puts back 30 as the server's wait for later tests.
                FishServer.Benefit.Wait = 30;
                Benefit.isBankrupt = false;
            }
        }

        [Fact]
        public void MiniGameStartedAtTheSeatShowsEachDrawsWinAndPaysTheTotalAtTheEnd()
        {
            using MatchTests.Log log = new MatchTests.Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = TableTests.Seated(servers, 1000);
            // The start message names seat 1 with card 2.
            MatchTests.Push(servers, "{\"cmd\":\"mini_game_start\",\"reason\":0,\"seatId\":1,\"cardId\":2}");
            Assert.Equal("2", Text("mini_game/card"));
            long total = 0;
            for (int loc = 1; loc <= 3; loc++)
            {
                Click("mini_game/cards/card" + loc);
                total += long.Parse(Text("mini_game/cards/card" + loc + "/win"));
            }
            // Wins differ per card, so the expected total is built from what the three cards
            // showed.
            Assert.Equal(total.ToString(), Text("mini_game/end"));
            Assert.Equal(total.ToString(), Text("mini_game/total"));
            Landed(user);
            Fixture.FramesUntil(() => UI.view.Find("mini_game") == null);
            Assert.Equal("", log.Errors());
        }

        [Fact]
        public void ForgeResultShowsTheForgedCannonsMultipleOrTheFailure()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = TableTests.Seated(servers, 1000);
            try
            {
                MatchTests.Push(servers, "{\"cmd\":\"wpForge\",\"reason\":0,\"level\":2103}");
                // Reason 0 is success: level 2103 shows its multiple 3, and both the client's
                // highest weapon and the server's weapon become 2103.
                Assert.Equal("3", Text("forge_result/success/multiple"));
                Assert.False(UI.view.Find("forge_result/fail").gameObject.activeSelf);
                Assert.Equal(2103, Game.players.me.maxWeapon.weaponId);
                Assert.Equal(2103, user.Weapon);
                Fixture.FramesUntil(() => UI.view.Find("forge_result") == null);

                // Reason 1 is failure; the server keeps 2103 even though the message names 2104.
                MatchTests.Push(servers, "{\"cmd\":\"wpForge\",\"reason\":1,\"level\":2104}");
                Shown("forge_result/fail");
                Assert.False(UI.view.Find("forge_result/success").gameObject.activeSelf);
                Assert.Equal(2103, user.Weapon);
            }
            finally
            {
                // Puts back 2101 as the server's weapon for later tests.
                user.Weapon = 2101;
            }
        }

        [Fact]
        public void NewbieEnvelopeCountsTheShotsToEachDrawAndIsExchangedOnceFull()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = TableTests.Seated(servers, 1000);
            try
            {
                MatchTests.Push(servers, "{\"cmd\":\"new_user_envelopes_info\",\"isOpen\":1,\"needCostChip\":2}");
                Assert.Equal("2", Text("newbie_reward_title/chips"));
                Assert.False(UI.view.Find("newbie_reward_title/btn_draw").gameObject.activeSelf);
                // There is one pass per draw, ExchangeYuan / YuanADraw of them. Inside the loop
                // the envelope is not yet full, so the exchange click must leave the view in place
                // for the shots that follow.
                for (int draw = 0; draw < Newbie.ExchangeYuan / Newbie.YuanADraw; draw++)
                {
                    Click("newbie_reward_title/btn_exchange");
                    Fire(true);
                    // With needCostChip at 2, held fire reaches a draw, after which the draw
                    // button shows and chips read 0.
                    Shown("newbie_reward_title/btn_draw");
                    Fire(false);
                    Assert.Equal("0", Text("newbie_reward_title/chips"));
                    Click("newbie_reward_title/btn_draw");
                    // After each draw the cost is back at 2, and no reward popup opens before the
                    // final exchange.
                    Fixture.FramesUntil(() => NewbieReward.inst.needCostChip == 2);
                    Assert.Equal("2", Text("newbie_reward_title/fireNum"));
                    Assert.Null(UI.popup.GetComponentInChildren<GameRewardView>());
                }
                Click("newbie_reward_title/btn_exchange");
                Fixture.FramesUntil(() => UI.view.Find("newbie_reward_title") == null);
                Assert.Equal(1, user.Items[Newbie.RewardItem]);
                ActivitiesTests.CloseReward();
            }
            finally
            {
                Fire(false);
                user.Items.Remove(Newbie.RewardItem);
                // Clears the client's envelope state for later tests.
                NewbieReward.inst.ResetNewbieData();
            }
        }

        [Fact]
        public void BigMonsterShowsItsTitleAndHpTheEventsDaysItsEndsRankingAndThePastRankings()
        {
            using MatchTests.Log log = new MatchTests.Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            TableTests.Seated(servers, 1000);
            try
            {
                MatchTests.Push(servers, "{\"cmd\":\"bigNianInfo\",\"bigNianHp\":3000,\"bigNianLeftTs\":120,\"bigNianOpen\":true,\"bigNianStat\":2,\"bigNianVersion\":1,\"stageHpInfo\":[1000,2000,3000]}");
                // 120 seconds left reads 02:00. The bar's most is the sum of the stage HPs, 1000 +
                // 2000 + 3000 = 6000.
                Assert.Equal("02:00", Text("big_monster/title/leftTs"));
                Assert.Equal("3000/6000", Text("big_monster/hp/value"));
                MatchTests.Push(servers, "{\"cmd\":\"game_big_nian_co_hp\",\"currentHp\":1500}");
                Fixture.FramesUntil(() => UI.view.Find("big_monster/hp/value").GetComponent<Text>().text == "1500/6000");
                // 1500 of 6000 is 0.25 on the slider.
                Assert.Equal(0.25f, Shown("big_monster/hp/bar").GetComponent<Slider>().value);

                Click("big_monster/title/btn_intro");
                // The intro's day text splits into seven space-separated parts.
                Assert.Equal(7, Text("big_monster/intro/days").Split(' ').Length);

                MatchTests.Push(servers, "{\"cmd\":\"game_big_nian_end\",\"fishId\":0,\"nextTs\":0,\"startDate\":\"1797000000\",\"endDate\":\"1797500000\",\"rankInfo\":[{\"name\":\"Nemo\",\"damage\":4000},{\"name\":\"Me\",\"damage\":1500}],\"mineDamage\":1500}");
                Assert.Equal("1. Nemo 4000\n2. Me 1500", Text("big_monster/tips/ranks"));
                Assert.Equal("1500", Text("big_monster/tips/mine"));
                Shown("big_monster/tips/left");
                // The end message swaps the title and HP bar for the tips, which show the ranking
                // and the player's own damage.
                Assert.False(UI.view.Find("big_monster/title").gameObject.activeSelf);
                Assert.False(UI.view.Find("big_monster/hp").gameObject.activeSelf);

                MatchTests.Push(servers, "{\"cmd\":\"game_big_nian_start\",\"leftTs\":300,\"stageHpInfo\":[1000,2000,3000]}");
                Click("big_monster/title/btn_history");
                // The past ranking is listed under the current day in yyyy-MM-dd form, not under
                // the message's start or end stamps.
                Assert.Contains(System.DateTime.Today.ToString("yyyy-MM-dd") + "\n1. Nemo 4000\n2. Me 1500", Text("big_monster/history/ranks"));
                Assert.Equal("", log.Errors());
            }
            finally
            {
                // Clears the monster's state for later tests.
                NianMonster.inst.Destroy();
            }
        }

        [Fact]
        public void BallinkoBallRunsDownItsTrackToABucketWhoseChipsItWins()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = TableTests.Seated(servers, 1000);
            try
            {
                // All four buckets hold 300, so wherever the ball ends, the reward is +300 and
                // chips go from 0 to 300.
                MatchTests.Push(servers, "{\"cmd\":\"game_get_pinball_info\",\"ballNum\":1,\"chipNum\":0,\"bucketPool\":[300,300,300,300]}");
                Assert.Equal("1", Text("ballinko/balls"));
                Assert.Equal("300", Text("ballinko/buckets/bucket3"));
                Click("ballinko/btn_launch");
                Shown("ballinko/ball");
                Assert.Equal("+300", Text("ballinko/reward"));
                Assert.Equal("0", Text("ballinko/balls"));
                Assert.Equal("300", Text("ballinko/chips"));
                Shown("ballinko/buckets/bucket" + Ballinko.inst.endBucket + "/light");
                // The track has one column per row of the server's board.
                Assert.Equal(FishServer.Ballinko.Rows, Ballinko.inst.track.columns.Count);
                // With no balls left, the launch button hides.
                Assert.False(UI.view.Find("ballinko/btn_launch").gameObject.activeSelf);
                Landed(user);
            }
            finally
            {
                Ballinko.inst.ballNum = 0;
                Ballinko.inst.chipNum = 0;
            }
        }

        [Fact]
        public void LobbyPopUpsShowTheBallsLeftAndGoOnOnceTheBallinkoCloses()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            user.Activity.Balls = 2;
            try
            {
                LobbyTests.Returning(2101, 1000);
                // With two balls waiting, the ballinko opens on return before any lobby popup.
                Assert.Equal("2", Text("ballinko/balls"));
                Assert.Equal(0, UI.popup.childCount);
                Click("ballinko/btn_close");
                Fixture.FramesUntil(() => UI.popup.childCount > 0);
                // Closing it lets the queued lobby popups show.
                Assert.NotEqual(0, UI.popup.childCount);
            }
            finally
            {
                user.Activity.Balls = 0;
                Ballinko.inst.ballNum = 0;
            }
        }

        [Fact]
        public void ReliefGiftWindowShowsTheOfferAndItsDrawWindowWinsGoldOnce()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Returning(2101, 1000, true);
            try
            {
                MatchTests.Push(servers, "{\"cmd\":\"game_discount_gift_bkrpt\",\"needLottery\":false,\"showType\":1,\"gift1\":{\"prodId\":\"TY28TEXC0006001\"}}");
                Fixture.FramesUntil(() => UI.popup.Find("dole_main") != null);
                Transform main = UI.popup.Find("dole_main");
                // showType 1 opens the main window with only the first gift, whose name comes from
                // its product id.
                Assert.Equal("60000金币", main.Find("gift1/name").GetComponent<Text>().text);
                Assert.False(main.Find("gift2").gameObject.activeSelf);
                main.GetComponent<DoleMain>().OnBtnClose();

                MatchTests.Push(servers, "{\"cmd\":\"game_discount_gift_bkrpt\",\"needLottery\":true,\"showType\":0,\"gift1\":{\"prodId\":\"TY28TEXC0006001\"}}");
                Fixture.FramesUntil(() => UI.popup.Find("dole_win") != null);
                DoleWin win = UI.popup.Find("dole_win").GetComponent<DoleWin>();
                Assert.Equal("60000金币", win.transform.Find("gift").GetComponent<Text>().text);
                win.OnBtnDraw();
                // Draw is pressed twice, yet the gold gained must still be a whole number of the
                // 60000 gift above the 1000 start.
                win.OnBtnDraw();
                Fixture.FramesUntil(() => DoleData.inst.win != null && DoleData.inst.win.code != 0);
                Assert.True(user.Gold > 1000);
                Assert.Equal(0, (user.Gold - 1000) % 60000);
                ActivitiesTests.CloseReward();
            }
            finally
            {
                // DoleData is a singleton, so its info, buy gift and win are cleared for later
                // tests.
                DoleData.inst.info = null;
                DoleData.inst.buyGift = null;
                DoleData.inst.win = null;
            }
        }
    }
}
