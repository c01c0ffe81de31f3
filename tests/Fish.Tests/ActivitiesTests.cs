/*
 * Drives the lobby and table activity screens end to end through their UI. Each test opens a
 * LoginTests.Servers scope, sets up a player with LobbyTests or TableTests, and calls button
 * handlers directly. It then pumps frames with Fixture until the window or server reply shows up,
 * and checks both the on-screen text and the UserState fields the server side keeps. Shared
 * statics (Activity.inst, Table.Catches, FrameworkHelper.shares) are put back in Dispose. Tests
 * that change other statics or user fields undo them in finally blocks, so the next test starts
 * from the same state.
 */
using System;
using System.Linq;
using com.talnotia.plugin.framework;
using FishServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The activities as a player reaches them, with the server stand-in's answers.</summary>
    public class ActivitiesTests : IDisposable
    {
        /// <summary>The server's catch rule, which a test may change.</summary>
        private readonly Func<int, bool> catches = Table.Catches;

        /// <summary>
        /// xUnit builds a fresh instance per test and calls Dispose after it, so the catch rule
        /// captured by the field initializer at construction is restored even when a test set
        /// Table.Catches to always catch.
        /// </summary>
        public void Dispose()
        {
            // Clearing infos and showTab keeps the next centre from listing tabs or reopening a
            // tab left from this test.
            Activity.inst.infos.Clear();
            Activity.inst.showTab = "";
            Table.Catches = catches;
            // Put back to true because FailedShareSaysSo switches sharing off.
            FrameworkHelper.shares = true;
        }

        private static T Find<T>() where T : UnityEngine.Object
        {
            // FindObjectOfType gives the first active instance or null, so callers that need the
            // object to exist wait with FramesUntil before calling this.
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>The window of that script once it is open.</summary>
        internal static T Await<T>() where T : Component
        {
            // The window is created some frames after the click, so frames are pumped until it
            // exists; the lookup is repeated because FramesUntil returns nothing.
            Fixture.FramesUntil(() => UI.popup.GetComponentInChildren<T>() != null);
            return UI.popup.GetComponentInChildren<T>();
        }

        /// <summary>Closes the reward window shown, which ends its animation.</summary>
        internal static void CloseReward()
        {
            // Pressing btn_ok is the only way the reward is dismissed here; the two frames let the
            // window remove itself before the caller checks anything.
            Await<GameRewardView>().transform.Find("btn_ok").GetComponent<Button>().onClick.Invoke();
            Fixture.Frames(2);
        }

        /// <summary>The page the activity window shows, once there is one window.</summary>
        internal static Transform Page()
        {
            // Null while no activity window or more than one is open, so a caller waiting on
            // Page() also waits until a second window is gone.
            if (UI.popup.GetComponentsInChildren<ActivityView>().Length != 1)
            {
                return null;
            }
            Transform page = UI.popup.GetComponentInChildren<ActivityView>().transform.Find("anchor/page");
            // The last child under anchor/page is read as the page on show; null while no page has
            // been built yet.
            return page.childCount > 0 ? page.GetChild(page.childCount - 1) : null;
        }

        /// <summary>The activity centre from the lobby's dock, on the page of its tab.</summary>
        private static Transform OpenCentre()
        {
            Find<ActivityDock>().OnBtnClick();
            // The dock click only starts opening the centre; waiting on Page() covers both the
            // window loading and its first page being built.
            Fixture.FramesUntil(() => Page() != null);
            return Page();
        }

        /// <summary>Presses the window's n-th tab (from 0), then shows its page.</summary>
        private static Transform Tab(int n)
        {
            // The tab is found by path, so this needs the activity window open as a direct child
            // of UI.popup named "activity"; one frame lets the pressed tab swap its page in.
            UI.popup.Find("activity/anchor/tabs").GetChild(n).GetComponent<Button>().onClick.Invoke();
            Fixture.Frames(1);
            return Page();
        }

        [Fact]
        public void CentreOpensOnItsFirstRunningActivityEachTabOnItsPageOnceAndCloses()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // The 1000 passed here is the starting gold that later assertions, such as 1000 +
            // 10000, build on.
            LobbyTests.Returning(2101, 1000);
            Assert.Equal("theme_task", OpenCentre().name);
            // This order is the order of the tabs, which the Tab(1) and Tab(3) indices below rely
            // on.
            Assert.Equal(new[] { "theme_task", "狩猎大白鲨", "每日任务", "share" }, Activity.inst.infos.Select(info => info.id));
            Assert.Equal("双旦主题任务", UI.popup.Find("activity/anchor/tabs").GetChild(0).Find("name").GetComponent<Text>().text);
            Assert.Equal("theme_task", Activity.inst.showTab);
            Assert.StartsWith("活动时间:", Tab(1).GetComponent<HuntSharkMain>().date.text);
            Assert.NotNull(Tab(3).GetComponent<ActivityShare>());

            // The theme button is pressed while the centre is still open; the single-window
            // assertion checks that it reuses that window rather than stacking a second one.
            Find<ThemeBtn>().OnBtn();
            Fixture.FramesUntil(() => Page() != null && Page().name == "theme_task");
            Assert.Single(UI.popup.GetComponentsInChildren<ActivityView>());
            UI.popup.GetComponentInChildren<ActivityView>().CloseWindow();
            Fixture.Frames(1);
            // Closing removes the popup at once and clears the static visible flag after one
            // frame.
            Assert.Null(UI.popup.Find("activity"));
            Assert.False(ActivityView.visible);
            // The festival window opens within the call, so no frames are pumped before the check.
            Find<FestivalCheckInBtn>().OnBtnFestivalCheckIn();
            Assert.NotNull(UI.popup.Find("festival_main"));

            // Entering the room moves the player to a table; two more frames after the dock
            // appears let it finish starting. At a table the centre opens on daily_task instead of
            // theme_task.
            Logic.EnterRoom(28001);
            Fixture.FramesUntil(() => Game.playing && Find<ActivityDock>() != null);
            Fixture.Frames(2);
            Assert.Equal("daily_task", OpenCentre().name);
        }

        [Fact]
        public void ThemeButtonTakesItsIconFromTheThemesName()
        {
            // TryGetValue leaves kept null when no entry existed; in that case the key is only
            // removed again afterwards.
            Activity.inst.config.TryGetValue("theme_task", out Activity.ActivityInfo kept);
            Activity.inst.config["theme_task"] = new Activity.ActivityInfo { id = "theme_task", name = "小寒主题" };
            GameObject go = new GameObject("btn_theme");
            go.AddComponent<Image>();
            go.AddComponent<ThemeBtn>();
            // ThemeBtn picks its icon during this frame, so the config swap has to be in place
            // before the component is added.
            Fixture.Frames(1);
            // The original entry is restored before asserting, so a failing assertion cannot leave
            // the replaced theme name for other tests.
            Activity.inst.config.Remove("theme_task");
            if (kept != null)
            {
                Activity.inst.config["theme_task"] = kept;
            }
            Assert.Equal("lobby_icon_xiaohan", go.GetComponent<Image>().sprite.name);
            UnityEngine.Object.Destroy(go);
        }

        [Fact]
        public void TipsShowWhileHeldAndAMagicTipClosesOnItsSecondPress()
        {
            // The pointers are given no reference to the bubble or click view, so the test relies
            // on these being the only tips objects in the scene.
            Fixture.EmptyScene();
            GameObject tips = new GameObject("tips");
            ActivityTips bubble = tips.AddComponent<ActivityTips>();
            GameObject bg = new GameObject("bg");
            bg.AddComponent<RectTransform>();
            bubble.bg = bg.AddComponent<Image>();
            bubble.title = new GameObject("title").AddComponent<Text>();
            bubble.desc = new GameObject("desc").AddComponent<Text>();
            ActivityClickTips click = tips.AddComponent<ActivityClickTips>();
            click.view = new GameObject("view");
            click.title = new GameObject("title").AddComponent<Text>();
            click.desc = new GameObject("desc").AddComponent<Text>();
            ActivityTipsPointer pointer = new GameObject("pointer").AddComponent<ActivityTipsPointer>();
            pointer.title = "金币";
            pointer.desc = "捕鱼的金币";

            // A press fills both the hold bubble and the click tips with the pointer's title; the
            // release hides the bubble within the call.
            pointer.OnPointerDown(null);
            Fixture.Frames(1);
            Assert.True(bubble.bg.gameObject.activeSelf);
            Assert.Equal("金币", bubble.title.text);
            Assert.Equal("金币", click.title.text);
            pointer.OnPointerUp(null);
            Assert.False(bubble.bg.gameObject.activeSelf);

            // The magic pointer sits on an item under a slot named slot3, both carrying an Image.
            GameObject slot = new GameObject("slot3");
            slot.AddComponent<Image>();
            GameObject item = new GameObject("item");
            item.transform.SetParent(slot.transform);
            item.AddComponent<Image>();
            ActivityMagicTipsPointer magic = item.AddComponent<ActivityMagicTipsPointer>();
            magic.title = "锁定";
            magic.desc = "锁定一条鱼";
            // A full press and release opens the click view; the next press on the same item
            // closes it again.
            magic.OnPointerDown(null);
            magic.OnPointerUp(null);
            Fixture.Frames(1);
            Assert.True(click.view.activeSelf);
            Assert.Equal("锁定", click.title.text);
            magic.OnPointerDown(null);
            Fixture.Frames(1);
            Assert.False(click.view.activeSelf);
        }

        [Fact]
        public void MagicBoxDrawsOnceForTheDaysPaymentAndShowsItsPrize()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            // Past draws and payments are cleared so the single payment of 30 below is the only
            // one, giving exactly one draw for the day.
            user.Activity.MagicDrawn.Clear();
            user.Activity.MagicDraws = 0;
            user.Paid.Clear();
            user.Paid.Add((DateTime.Now, 30));
            LobbyTests.Returning(2101, 1000);
            Find<MagicBoxButton>().OnBtnClick();
            ActivityMagicBox box = Await<ActivityMagicBox>();
            // This player's box, not what an earlier one left.
            Fixture.FramesUntil(() => AllMagicData.inst.msgMagicBoxInfo != null && AllMagicData.inst.msgMagicBoxInfo.slotTimes == 1);
            // The two frames let the box apply the info before its labels are read.
            Fixture.Frames(2);
            Text slot = box.slotBtn.transform.GetChild(0).GetComponent<Text>();
            Assert.Equal("抽 奖", slot.text);
            Assert.Equal("1次", box.img_time.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("锁定", box.items[1]._pointer.title);

            // Gold is only checked not to fall, so the test holds whichever slot the draw lands
            // on.
            long gold = user.Gold;
            box.OnBtnSlot();
            CloseReward();
            // Single also fails if more than one draw was recorded; the positions are 1-based, so
            // slot 3 is items[2].
            int pos = user.Activity.MagicDrawn.Single();
            Fixture.FramesUntil(() => box.items[pos - 1].mask.gameObject.activeSelf);
            Assert.True(box.items[pos - 1].mask.gameObject.activeSelf);
            Assert.True(user.Gold >= gold);
            // Once used, slotTimes drops to 0 and the count badge hides, which the view may apply
            // some frames after the reward closes.
            Fixture.FramesUntil(() => AllMagicData.inst.msgMagicBoxInfo.slotTimes == 0 && !box.img_time.activeSelf);
            Assert.False(box.img_time.activeSelf);
            Assert.Equal(1, user.Activity.MagicDraws);

            box.OnBtnRuleOpen();
            Assert.NotNull(UI.popup.Find("magicbox_rule"));
            // The rule window's first button closes it; two frames let it be destroyed.
            UI.popup.Find("magicbox_rule").GetComponentInChildren<Button>().onClick.Invoke();
            Fixture.Frames(2);
            Assert.Null(UI.popup.Find("magicbox_rule"));
        }

        [Fact]
        public void MagicBoxWithoutAPaymentTodaySendsToTheGiftShop()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            // With no payment today the slot button reads the top-up text and leads to the shop.
            // Penny is set for the test and cleared once the shop is found.
            user.Paid.Clear();
            user.Penny = true;
            LobbyTests.Returning(2101, 1000);
            Find<MagicBoxButton>().OnBtnClick();
            ActivityMagicBox box = Await<ActivityMagicBox>();
            Fixture.Frames(2);
            Assert.Equal("去充值", box.slotBtn.transform.GetChild(0).GetComponent<Text>().text);
            box.OnBtnSlot();
            Fixture.FramesUntil(() => Find<Fish.Shop>() != null);
            user.Penny = false;
            Assert.NotNull(Find<Fish.Shop>());
        }

        [Fact]
        public void CaughtFishDropPearlsThatFlyToTheBarAndAFullTaskIsClaimed()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            // Task 0 with 4 pearls shows 0.8, i.e. 4 of 5. One caught fish's pearl therefore fills
            // the bar to 1 and reads 100%.
            user.Activity.PearlTask = 0;
            user.Activity.Pearls = 4;
            // Every shot catches, so the first fish hit drops its pearl; Dispose restores the
            // catch rule.
            Table.Catches = multiple => true;
            TableTests.Seated(servers, 100000);
            Fixture.FramesUntil(() => Find<PearlGiftBtn>() != null);
            PearlGiftBtn bar = Find<PearlGiftBtn>();
            Fixture.FramesUntil(() => PearlGiftData.inst.msgPearlGiftTaskInfo != null);
            Assert.Equal(0.8f, bar._slider.value, 3);

            // Holding the mouse at screen centre keeps firing; it is released as soon as a pearl
            // is flying so no more pearls are added.
            Input.SetMouse(true, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            Fixture.FramesUntil(() => Find<PearlFlyEffect>() != null);
            Input.SetMouse(false, Input.mousePosition);
            Fixture.FramesUntil(() => bar._slider.value >= 1f);
            Assert.Equal("100%", bar.showPrecent.text);

            long gold = user.Gold;
            // Claiming the full task moves the player to task 1 and pays at least 5000 gold. The
            // next task the server sends has task_id 2.
            bar.OnBtnGetCurrentReward();
            CloseReward();
            Assert.Equal(1, user.Activity.PearlTask);
            Assert.True(user.Gold >= gold + 5000);
            Assert.Equal(2, PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.task_id);
        }

        [Fact]
        public void PearlTaskOfBallsGivesThePinballItsBalls()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            // Task 3 with 30 pearls is a ball task. Claiming it raises evt_ballinko_show and sets
            // three balls on both the user and the pinball, using Activities.BallBuckets.
            user.Activity.PearlTask = 3;
            user.Activity.Pearls = 30;
            user.Activity.Balls = 0;
            int shown = 0;
            Action<object[]> onShow = args => shown++;
            EventCenter.Listen("evt_ballinko_show", onShow);
            try
            {
                TableTests.Seated(servers, 1000);
                Fixture.FramesUntil(() => Find<PearlGiftBtn>() != null && PearlGiftData.inst.msgPearlGiftTaskInfo != null);
                Find<PearlGiftBtn>().OnBtnGetCurrentReward();
                Fixture.FramesUntil(() => shown > 0);
                Assert.Equal(3, user.Activity.Balls);
                Assert.Equal(3, Ballinko.inst.ballNum);
                Assert.Equal(Activities.BallBuckets, Ballinko.inst.buckets);
            }
            finally
            {
                // The listener and pearl fields are undone even on failure, so later tests neither
                // count this event nor start on task 3.
                EventCenter.Ignore("evt_ballinko_show", onShow);
                user.Activity.PearlTask = 0;
                user.Activity.Pearls = 0;
                user.Activity.Balls = 0;
            }
        }

        [Fact]
        public void BankruptPlayerBuysThePearlPackForConchThenTakesTheFreeOne()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            user.Activity.BankruptBought = 0;
            user.Activity.BankruptFree = false;
            // The player sits with 1 gold and holds fire until broke, which brings the bankrupt
            // offer. The 100 conch pays for the pack, leaving 40.
            user.Conch = 100;
            TableTests.Seated(servers, 1);
            Input.SetMouse(true, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            Fixture.FramesUntil(() => PearlGiftData.inst.msgPearlBankruptGift != null);
            Input.SetMouse(false, Input.mousePosition);
            // The dock shows its button once the offer came.
            PearlBankruptBtn button = Find<PearlGiftBtn>().transform.parent.Find("btn_pearl_bankrupt").GetComponent<PearlBankruptBtn>();
            // The button is switched on here rather than waited for.
            button.gameObject.SetActive(true);
            button.OnBtnPearlGift();
            ActivityPearlBankruptGift gift = Await<ActivityPearlBankruptGift>();
            Fixture.Frames(2);
            Assert.Equal("1/1", gift.gift1.transform.Find("txt_timeUse").GetComponent<Text>().text);

            // The free pack is refused before the bought one: BankruptFree stays false.
            gift.OnFreeBuyFunc();
            Fixture.Frames(5);
            Assert.False(user.Activity.BankruptFree);
            gift.OnBuyFunc();
            // Confirms the purchase dialog; the server's buy_count of 1 then shows the counter
            // going from 1/1 to 0/1 and the lock hiding.
            LoginTests.PressOk();
            Fixture.FramesUntil(() => PearlGiftData.inst.msgPearlBankruptGift.giftList[0].buy_count == 1);
            CloseReward();
            Assert.Equal(40, user.Conch);
            Assert.Equal("0/1", gift.gift1.transform.Find("txt_timeUse").GetComponent<Text>().text);
            Assert.False(gift.img_lock.activeSelf);

            // After the purchase the free pack is granted, and the gift window then closes itself.
            gift.OnFreeBuyFunc();
            CloseReward();
            Assert.True(user.Activity.BankruptFree);
            Assert.Null(UI.popup.GetComponentInChildren<ActivityPearlBankruptGift>());
        }

        /// <summary>The shark hunt's tab of the centre, once the server told its state.</summary>
        private static HuntSharkMain SharkTab()
        {
            // Zeroed first so the wait below passes only on a fresh state reply, not on a value
            // left by an earlier test.
            ActivityHuntShark.inst.fullHp = 0;
            OpenCentre();
            HuntSharkMain tab = Tab(1).GetComponent<HuntSharkMain>();
            Fixture.FramesUntil(() => ActivityHuntShark.inst.fullHp > 0);
            return tab;
        }

        [Fact]
        public void TorpedoesClaimedAndBoughtHitTheSharkForItsHpAndGold()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            user.Activity.Torpedoes = 0;
            user.Activity.TorpedoesClaimed = default;
            // 600 conch pays exactly for the ten-torpedo buy (600 to 0); each torpedo hits for
            // 2000 and pays 10000 gold.
            user.Conch = 600;
            user.VipLevel = 0;
            LobbyTests.Returning(2101, 1000);
            HuntSharkMain tab = SharkTab();
            Assert.Equal("金币", tab.pointers[0].title);

            // With no torpedoes, hitting opens the get-torpedo window instead; its free claim
            // gives exactly one.
            tab.OnBtnHit1();
            HuntSharkGetTorpedo window = Await<HuntSharkGetTorpedo>();
            window.OnBtnGet();
            Fixture.FramesUntil(() => ActivityHuntShark.inst.torpedo == 1);
            // Read before the hit so the progress label can be checked as hp - 2000 over the full
            // hp, e.g. 50000 becomes "48000/" + Activities.SharkHp.
            int hp = Activities.sharkHp;
            tab.OnBtnHit1();
            Fixture.FramesUntil(() => tab.shark.txtDamage.text == "2000");
            CloseReward();
            Fixture.FramesUntil(() => tab.progress.text == (hp - 2000) + "/" + Activities.SharkHp);
            Assert.Equal(0, ActivityHuntShark.inst.torpedo);
            Assert.Equal(1000 + 10000, user.Gold);

            window.OnBtnBuy();
            // Confirms the buy dialog, after which the success box appears and the count reaches
            // 10.
            LoginTests.PressOk();
            Fixture.FramesUntil(() => LoginTests.BoxText() == "飞弹购买成功！");
            Fixture.FramesUntil(() => ActivityHuntShark.inst.torpedo == 10);
            Assert.Equal(0, user.Conch);
            // Ten torpedoes at 2000 each show 20000 damage and leave none.
            tab.OnBtnHit10();
            Fixture.FramesUntil(() => tab.shark.txtDamage.text == "20000");
            Assert.Equal(0, user.Activity.Torpedoes);
        }

        [Fact]
        public void SharkRankingsRankThePlayersByTheDamageTheyDidAndTheDaysBestHitsAndYesterdays()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            UserState other = UserState.Get(1);
            // The other player has more total damage (50000 to 30000) and a better best hit today
            // (40000 to 20000), so this player is second in both rankings. Only the other player
            // has a best hit for yesterday.
            user.Activity.Damage = 30000;
            user.Activity.BestHits[DateTime.Today] = 20000;
            other.Activity.Damage = 50000;
            other.Activity.BestHits[DateTime.Today] = 40000;
            other.Activity.BestHits[DateTime.Today.AddDays(-1)] = 30000;
            try
            {
                LobbyTests.Returning(2101, 1000);
                HuntSharkMain tab = SharkTab();
                HuntSharkRankHero hero = tab.GetComponentInChildren<HuntSharkRankHero>();
                HuntSharkRankHurt hurt = tab.GetComponentInChildren<HuntSharkRankHurt>();
                Fixture.FramesUntil(() => hero.myScore.text == "30000" && hurt.maxHurt.text == "20000");
                Assert.Equal("30000", hero.myScore.text);
                Assert.Equal("common_medal_2", hero.myRank.imgMedal.sprite.name);
                Assert.Equal("狂暴", hero.pointers[0].title);
                // The hero list is in rank order: other first, then this player.
                Assert.Equal(new[] { other.Name, user.Name }, hero.scrooView.GetComponentsInChildren<HuntSharkRankHeroItem>().Select(item => item.name.text));
                Assert.Equal("2", hurt.rank.text);
                // The day label shows today's day of the month.
                Assert.Equal(DateTime.Now.Day.ToString(), hurt.day.text);

                hurt.OnBtnYesterday();
                HuntSharkYesterday yesterday = Await<HuntSharkYesterday>();
                Fixture.Frames(2);
                // Only the other player hit yesterday, so the list holds one row.
                Assert.Single(yesterday.scrooView.GetComponentsInChildren<HuntSharkYesterdayItem>());
            }
            finally
            {
                // Cleared even on failure because UserState.Get(1) and the guest are shared with
                // other tests.
                user.Activity.Damage = 0;
                user.Activity.BestHits.Clear();
                other.Activity.Damage = 0;
                other.Activity.BestHits.Clear();
            }
        }

        [Fact]
        public void CaughtFishDropTheTorpedoesTheHuntAnnounces()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Func<bool> drops = Activities.SmallDrops;
            // Every small fish drops while forced on; the rule is switched off once a drop window
            // appears so the count stops growing.
            Activities.SmallDrops = () => true;
            Table.Catches = multiple => true;
            UserState user = LobbyTests.Guest();
            user.Activity.Torpedoes = 0;
            try
            {
                TableTests.Seated(servers, 1000);
                Vector3 middle = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                Input.SetMouse(true, middle);
                Fixture.FramesUntil(() => UI.popup.Find("drop_torpedo") != null);
                Input.SetMouse(false, middle);
                Activities.SmallDrops = () => false;
                Assert.NotNull(UI.popup.Find("drop_torpedo"));
                // The torpedo flies with its icon, and its window closes.
                GameEffectItemFly fly = UnityEngine.Object.FindObjectOfType<GameEffectItemFly>();
                Fixture.Frames(1);
                Assert.Equal("icon_torpedo", fly._renderer.sprite.name);
                // Several drop windows may have opened while firing, so each is closed one frame
                // at a time until none is left.
                for (Transform window; (window = UI.popup.Find("drop_torpedo")) != null; Fixture.Frames(1))
                {
                    window.gameObject.SendMessage("CloseWindow");
                }
                // Waits until the client's torpedo count matches what the server recorded for the
                // player.
                Fixture.FramesUntil(() => ActivityHuntShark.inst.torpedo > 0 && ActivityHuntShark.inst.torpedo == user.Activity.Torpedoes);
                Assert.Equal(user.Activity.Torpedoes, ActivityHuntShark.inst.torpedo);
                Assert.True(user.Activity.Torpedoes > 0);
            }
            finally
            {
                Activities.SmallDrops = drops;
                user.Activity.Torpedoes = 0;
            }
        }

        [Fact]
        public void ShareWindowShowsItsQrCodeAndADoneShareClaimsTheRewardOnce()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            // Reset so the share reward has not been claimed yet and pays its 2000 gold, taking
            // 1000 to 3000.
            user.Activity.Shared = default;
            LobbyTests.Returning(2101, 1000);
            // Asks the server for share info with the third shareFrom entry; its reply opens the
            // share view whose QR string and texture are checked.
            NetSender.SendShareInfo("wx_share_3d_activity", ShareMgr.inst.shareFrom[2], 7);
            ShareMainView view = Await<ShareMainView>();
            Fixture.FramesUntil(() => view.GetComponent<ShareQRCode>().QrCodeStr != null);
            Assert.Equal("https://fish.example/share?from=kill_boss", view.GetComponent<ShareQRCode>().QrCodeStr);
            Assert.NotNull(view.GetComponent<ShareQRCode>().image.texture);
            view.OnBtnClose();

            ActivityShare page = new GameObject("share").AddComponent<ActivityShare>();
            page.OnBtnShare();
            CloseReward();
            Assert.Equal(1000 + 2000, user.Gold);
            UnityEngine.Object.Destroy(page.gameObject);
        }

        [Fact]
        public void FailedShareSaysSo()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            LobbyTests.Returning(2101, 1000);
            // Makes the share fail; Dispose switches sharing back on.
            FrameworkHelper.shares = false;
            ActivityShare page = new GameObject("share").AddComponent<ActivityShare>();
            page.OnBtnShare();
            Fixture.FramesUntil(() => LoginTests.BoxText() == "分享失败,请重试~");
            Assert.Equal("分享失败,请重试~", LoginTests.BoxText());
            UnityEngine.Object.Destroy(page.gameObject);
        }

        [Fact]
        public void LuckyStrikeDrawAndBoxAreRefusedWhileItDoesNotRun()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            LobbyTests.Returning(2101, 1000);
            int results = 0;
            Action<object[]> onResult = args => results++;
            // Counts lottery result events; both refused calls must raise none.
            EventCenter.Listen("refresh_lottery_resutl", onResult);
            try
            {
                LuaUtils.LuckyStrikeDraw(1);
                Fixture.FramesUntil(() => LoginTests.BoxText() != null);
                Assert.Equal("活动未开放", LoginTests.BoxText());
                // The first box is dismissed so the next BoxText wait sees the second refusal
                // rather than the first.
                LoginTests.PressOk();
                LuaUtils.LuckyStrikeBox(2);
                Fixture.FramesUntil(() => LoginTests.BoxText() != null);
                Assert.Equal("活动未开放", LoginTests.BoxText());
                Assert.Equal(0, results);
            }
            finally
            {
                EventCenter.Ignore("refresh_lottery_resutl", onResult);
                // Reset to false either way, so later tests start with the flag cleared.
                LuaUtils.isLuckyStrikeDraw = false;
            }
        }
    }
}
