/*
 * Drives the lobby end to end against the game and web servers of LoginTests.Servers. A guest
 * signs in through the SDK, its server-side UserState is edited, and the login runs into the
 * lobby. The tests then check the rooms, menu, pop-ups, mail, codes, shop, marquee and music.
 * UserState lives on the server across tests, so each test that changes a guest's state puts it
 * back in a finally block. Returning edits the state before LoginTests.LogIn, because the login's
 * answers are built from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FishServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The lobby as a player reaches it: the login scene, the SDK and the server stand-ins.</summary>
    public class LobbyTests
    {
        /// <summary>This device's guest as the SDK signs it in, and its state on the server.</summary>
        internal static UserState Guest()
        {
            long id = 0;
            // login_success_ret carries a JObject whose userId names the guest. The single frame
            // lets the SDK raise it before the listener is removed.
            Action<object[]> onLogin = args => id = (long)((JObject)args[0])["userId"];
            EventCenter.Listen("login_success_ret", onLogin);
            Framework4Unity.Instance.sdkInterface.loginByType("tyGuest");
            Fixture.Frames(1);
            EventCenter.Ignore("login_success_ret", onLogin);
            // Tests call this more than once and rely on getting back the same guest's state. The
            // jackpot test, for example, sets lottery fields and then logs in through Returning.
            return UserState.Get((int)id);
        }

        /// <summary>A returning guest with that weapon and gold, logged in and in the lobby (not the day's first login unless asked).</summary>
        internal static UserState Returning(int weapon, long gold, bool signedToday = false, long diamond = 100, bool firstToday = false)
        {
            UserState user = Guest();
            // A default LastLogin makes this login the first of the day, while DateTime.Now marks
            // an earlier login today.
            user.LastLogin = firstToday ? default : DateTime.Now;
            user.Exp = 10;
            user.Weapon = weapon;
            user.Gold = gold;
            user.Diamond = diamond;
            // Today's date marks the day as signed; default leaves it unsigned, which is why the
            // check-in dot shows.
            user.LastSigned = signedToday ? DateTime.Today : default(DateTime);
            LoginTests.LogIn();
            return user;
        }

        /// <summary>The newest tip shown.</summary>
        private static string TipText()
        {
            // Tips are children of the canvas and newer ones come later, so the last one named
            // message_tip is the newest. Returns null when no tip is shown.
            Transform tip = Enumerable.Range(0, UI.canvas.childCount).Select(UI.canvas.GetChild).LastOrDefault(t => t.name == "message_tip");
            return tip != null ? tip.Find("text").GetComponent<Text>().text : null;
        }

        [Fact]
        public void LobbyShowsItsRoomsLockedBelowTheirWeaponAndTheMenuFromTheServersList()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // Weapon 2110 opens room 2 but not rooms 3 and 4.
            Returning(2110, 10000);

            LobbyMode mode = UnityEngine.Object.FindObjectOfType<LobbyMode>();
            Assert.False(mode.room2.transform.Find("lock").gameObject.activeSelf);
            Assert.True(mode.room3.transform.Find("lock").gameObject.activeSelf);
            Assert.True(mode.room4.transform.Find("lock").gameObject.activeSelf);
            LobbyMenu menu = UnityEngine.Object.FindObjectOfType<LobbyMenu>();
            // OnClickButton indexes this list. Indexes 2, 3 and 6 are btn_notice, btn_music and
            // btn_huanqu, which open the notice, setting and huanqu_shop pop-ups.
            Assert.Equal(new[] { "btn_checkin", "btn_mail", "btn_notice", "btn_music", "btn_code", "btn_help", "btn_huanqu" }, LobbyMenu.menuLists);
            Assert.Equal("lobby_btn_checkin", menu.menus[0].image.sprite.name);
            GameRedDot checkin = menu.menus[0].GetComponentInChildren<GameRedDot>();
            Assert.Equal("checkin", checkin.dotName);
            // The check-in dot shows because Returning left today unsigned.
            Assert.True(checkin.dot.activeSelf);
            menu.OnClickButton(2);
            menu.OnClickButton(3);
            menu.OnClickButton(6);
            Assert.NotNull(UI.popup.Find("notice"));
            Assert.NotNull(UI.popup.Find("setting"));
            Assert.NotNull(UI.popup.Find("huanqu_shop"));
        }

        [Fact]
        public void LobbyIsToldTheJackpotGradesItsBossesAndPoolReachAndWhereTheDaysNoticeIs()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Guest();
            user.LotteryFish = 5;
            user.LotteryPool = 500;
            // Emptied first, so a non-empty url after the login proves that this login set it.
            Hall.notice_url = "";
            try
            {
                // Returning signs in the same guest whose lottery fields were just set, so the
                // server sends its jackpot grades with this login.
                Returning(2101, 1000);
                Fixture.FramesUntil(() => Activity.inst.lotteryType == "1" && Hall.notice_url != "");
                Assert.Equal("1", Activity.inst.lotteryType);
                // The notice url points at the web server itself, so fetching it must return the
                // notice page.
                Assert.Equal(HttpServer.Address + "fish3d/hall/notice", Hall.notice_url);
                using System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();
                Assert.Contains("欢迎来到捕鱼大厅", http.GetStringAsync(Hall.notice_url).Result);
            }
            finally
            {
                // The lottery fields stay on the guest across tests, so they go back to zero.
                user.LotteryFish = 0;
                user.LotteryPool = 0;
            }
        }

        [Fact]
        public void EnteringARoomChecksTheWeaponAndTheGoldThenLoadsTheGame()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Returning(2110, 5000);
            LobbyMode mode = UnityEngine.Object.FindObjectOfType<LobbyMode>();

            mode.OnBtnRoom3();
            // Weapon 2110 is below room 3's requirement, so pressing the room only shows the tip.
            Assert.Equal("只有达到150倍炮以后，才能进入该房间。", TipText());
            mode.OnBtnRoom2();
            // 5000 gold is not above room 2's threshold of 10000.
            Assert.Equal("想进入此房间，所持金币必须大于10000", TipText());
            // The gold is raised on the server and synced, and the test waits for the client
            // model, so the next press sees 20000.
            UserState.Get((int)Me.userId).Gold = 20000;
            HandlerPlayerProperty.inst.SyncUserData();
            Fixture.FramesUntil(() => HandlerPlayerProperty.inst.gold == 20000);
            mode.OnBtnRoom2();
            Fixture.FramesUntil(() => Global.currentScene == "game");

            Assert.Equal("game", Global.currentScene);
        }

        [Fact]
        public void ChangedLobbyBundleIsDownloadedAtLoginAndTheLobbyUsesIt()
        {
            using LoginTests.Servers servers = new LoginTests.Servers(false);
            // The bundle's text gains a new line, new_room DownloadView, right after the LobbyMode
            // line. The lobby should then hold a new_room child with a DownloadView.
            string changed = File.ReadAllText(Res.GetStreamingAssetsFilePath("ui_lobby")).Replace(". LobbyMode\n", ". LobbyMode\nnew_room DownloadView\n");
            // The CDN now serves this changed ui_lobby, so the login's update step has to download
            // it.
            servers.Http.CdnDir = StartTests.CdnWith("ui_lobby", changed);
            Guest().Exp = 10;
            // Released here and again at the end, so neither this lobby nor a later test uses a
            // ui_lobby that was loaded earlier.
            Asset.Release("ui_lobby");
            SceneManager.LoadScene("boot");
            Fixture.FramesUntil(() => Global.currentScene == "login");
            LoginTests.SettleInLobby();

            // The download replaced the persistent copy with the changed text exactly.
            Assert.Equal(changed, File.ReadAllText(Res.GetPersistentFilePath("ui_lobby")));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LobbyMode>().transform.Find("new_room").GetComponent<DownloadView>());
            Asset.Release("ui_lobby");
        }

        [Fact]
        public void RoomWhoseGroupIsNotDownloadedShowsItsBadgeAndDownloadsWithProgressBeforeEntering()
        {
            using LoginTests.Servers servers = new LoginTests.Servers(false);
            // Only fish_game2 changes on this CDN, so room 2's group is the one left to download.
            servers.Http.CdnDir = StartTests.CdnWith("fish_game2", "### room2\nnew fish\n");
            UserState user = Guest();
            // Exp 0 would count as a new player. Weapon 2110 and 20000 gold pass room 2's weapon
            // and gold checks.
            user.Exp = 0;
            user.Weapon = 2110;
            user.Gold = 20000;
            // Seen the new player's first game already: this visit stays in the lobby.
            typeof(SceneLobby).GetField("autoPlayed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            SceneManager.LoadScene("boot");
            Fixture.FramesUntil(() => Global.currentScene == "login");
            // The dock fetches the rooms' groups in the background too; this test leaves that out.
            int frames = 0;
            Fixture.FramesUntil(() =>
            {
                foreach (ActivityDock dock in UnityEngine.Object.FindObjectsOfType<ActivityDock>())
                {
                    UnityEngine.Object.DestroyImmediate(dock);
                }
                // frames counts consecutive frames spent in the lobby and drops back to 0 whenever
                // the lobby is left, so ten in a row are needed.
                return (frames = LoginTests.InLobby() ? frames + 1 : 0) >= 10;
            });
            LobbyMode mode = UnityEngine.Object.FindObjectOfType<LobbyMode>();
            Assert.True(mode.room2.transform.Find("download_waiting").gameObject.activeSelf);
            // A later room needs the earlier rooms' groups too.
            Assert.True(mode.room3.transform.Find("download_waiting").gameObject.activeSelf);

            mode.OnBtnRoom2();
            // Pressing the room starts the download and shows its progress at once, with the text
            // beginning with the size.
            Assert.True(mode.download2.progressGroup.activeSelf);
            Assert.StartsWith("1MB ", mode.download2.percent.text);
            Fixture.FramesUntil(() => Global.currentScene == "game");

            // The room opened only after the new group had been written to the persistent path.
            Assert.Equal("### room2\nnew fish\n", File.ReadAllText(Res.GetPersistentFilePath("fish_game2")));
            Assert.Equal("game", Global.currentScene);
        }

        [Fact]
        public void NewPlayerGoesStraightIntoAGameOnceAndLaterVisitsStayInTheLobby()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // Exp 0 with autoPlayed false makes this login the new player's first game.
            Guest().Exp = 0;
            typeof(SceneLobby).GetField("autoPlayed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            LoginTests.OpenLogin("tyGuest");
            Fixture.FramesUntil(() => Global.currentScene == "game");
            Assert.Equal("game", Global.currentScene);

            // Leaving the table, the player comes back to the lobby, and stays.
            Fixture.FramesUntil(() => Game.playing);
            NetSender.LeaveGame();
            LoginTests.SettleInLobby();
            Assert.True(LoginTests.InLobby());
            // Exp is still 0, so staying in the lobby does not come from the experience changing.
            Assert.Equal(0, Me.exp);
        }

        [Fact]
        public void PopUpsFollowOneAnotherAndTheFlapFaceNoticeOpensOnceShown()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // A FlapUserId of 0 means the flap-face notice has not yet been shown for this player.
            NoticeFlapData.inst.FlapUserId = 0;
            // (A new player of an earlier test asked for the certification pop-up first.)
            Certificate.inst.isShowLobbyFirst = false;
            // (Nor a member's daily reward.)
            Guest().MonthMember = false;
            // Signed today, so the check-in pop-up stays out of the queue.
            Returning(2101, 10000, true);
            // The three-day gift comes first; closed, the next follows.
            ActivitiesTests.Await<ThreeDayGift>().OnBtnClose();
            // Waiting until needFlapFace is false means the flap-face notice has been shown.
            Fixture.FramesUntil(() => UI.popup.Find("activity") != null && !NoticeFlapData.inst.needFlapFace);

            Transform activity = UI.popup.Find("activity");
            // The activity pop-up opens on its notice anchor rather than its normal one.
            Assert.True(activity.Find("anchor_notice").gameObject.activeSelf);
            Assert.False(activity.Find("anchor").gameObject.activeSelf);
            // Showing the notice recorded this player and counted one notice.
            Assert.Equal(Me.userId, NoticeFlapData.inst.FlapUserId);
            Assert.Equal(1, NoticeFlapData.inst.noticeCount);
            // The day is signed already: its dot and its pop-up stay away.
            Assert.False(GameNotify.Inst.GetNotify("checkin"));
        }

        [Fact]
        public void NoticePreviewsTheWingAndItsFiringCannonAndJumpsToItsActivity()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Returning(2101, 10000);
            // Menu index 2 is the notice button.
            UnityEngine.Object.FindObjectOfType<LobbyMenu>().OnClickButton(2);
            // Sixty frames give the wing and cannon previews time to load and start their
            // animations.
            Fixture.Frames(60);
            NoticeLoadWing preview = UI.popup.Find("notice").GetComponentInChildren<NoticeLoadWing>();
            Assert.Equal("Show", preview.wingParent.transform.Find("13901").GetComponent<Animator>().state);
            Assert.Equal("fire", preview.cannonParent.transform.Find("cannon_1").GetComponent<Animator>().state);
            Assert.Contains(preview.cannonParent.GetComponentsInChildren<Transform>(), t => t.name == "net_1_ui");

            // The jump target toBaisha closes the notice and opens the activities on the tab whose
            // page is HuntSharkMain.
            UI.popup.Find("notice").GetComponentInChildren<NoticeItemClick>().JumpTo("toBaisha");
            Fixture.FramesUntil(() => UI.popup.Find("notice") == null && ActivitiesTests.Page() != null);
            Assert.Equal("狩猎大白鲨", Activity.inst.showTab);
            Assert.NotNull(ActivitiesTests.Page().GetComponent<HuntSharkMain>());
            // The tab and the activity infos are cleared so that later tests start without them.
            Activity.inst.showTab = "";
            Activity.inst.infos.Clear();
        }

        [Fact]
        public void ClosingTheNoticeLetsTheNextPopUpFollow()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // A verified player's first login of the day: the notice pops by itself; closed (as its
            // close button is wired in the prefab), today's three-day gift follows.
            UserState user = Guest();
            // With no gift days claimed, today's three-day gift is due after the notice.
            user.GiftDaysClaimed.Clear();
            user.MonthMember = false;
            // Age 30 gives the guest an adult identity. Together with isShowLobbyFirst false, this
            // keeps the certification pop-up out of the way.
            user.Age = 30;
            Certificate.inst.isShowLobbyFirst = false;
            // The last argument makes this the first login of the day, which is what makes the
            // notice pop.
            Returning(2101, 10000, false, 100, true);
            ActivitiesTests.Await<NoticeView>().SendMessage("OnBtnClose");
            // The gift appearing shows that closing the notice handed the queue on.
            ActivitiesTests.Await<ThreeDayGift>();
            Fixture.Frames(1);
            Assert.Null(UI.popup.Find("notice"));

            // The login's next lobby entry (as back from a table) pops no notice.
            SceneLoading.LoadScene("lobby");
            // This reload of the lobby happens within the same login.
            LoginTests.SettleInLobby();
            Fixture.Frames(30);
            // The guest's age goes back to 0 for later tests.
            user.Age = 0;
            Assert.Null(UI.popup.Find("notice"));
        }

        [Fact]
        public void PushedLedShowsOnTheMarqueeOnlyForTheLobbysScopeAndTheLobbyPlaysItsMusic()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Returning(2101, 10000);
            servers.Game.Push(System.Text.Json.Nodes.JsonNode.Parse("{\"cmd\":\"led\",\"action\":\"led\",\"scope\":\"hall99\",\"gameId\":28,\"text\":[{\"text\":\"elsewhere\"}]}").AsObject());
            servers.Game.Push(System.Text.Json.Nodes.JsonNode.Parse("{\"cmd\":\"led\",\"action\":\"led\",\"scope\":\"hall28\",\"gameId\":28,\"text\":[{\"text\":\"here\"}]}").AsObject());
            // (A placeholder's Find would make the part it looks for, so the texts are read.)
            Func<string[]> shown = () => UnityEngine.Object.FindObjectOfType<LedView>().GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray();
            // Both pushes are for game 28, but only the one scoped hall28 belongs to this lobby,
            // so hall99's text must not show.
            Fixture.FramesUntil(() => shown().Length > 0);
            Assert.Equal(new[] { "here" }, shown());

            // The one looping source that is playing is the background music. Single fails if
            // there is none or more than one.
            Func<string> music = () => Global.inst.GetComponents<AudioSource>().Single(a => a.loop && a.isPlaying).clip.name;
            Assert.Equal("bg_lobby", music());
            // A special music's begin event replaces the lobby music, and its end event gives it
            // back.
            EventCenter.Trigger("special_game_music_begin", "bg_boss");
            Assert.Equal("bg_boss", music());
            EventCenter.Trigger("special_game_music_end", "bg_boss");
            Assert.Equal("bg_lobby", music());
        }

        [Fact]
        public void BackFromTheFirstTableThePopUpsSeeTheExperienceItGave()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Certificate.inst.isShowLobbyFirst = false;
            UserState user = Guest();
            user.Exp = 0;
            // Exp 0 with autoPlayed false sends this guest straight to a table.
            typeof(SceneLobby).GetField("autoPlayed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            LoginTests.OpenLogin("tyGuest");
            Fixture.FramesUntil(() => Game.playing);
            // What the catches gave, which only the lobby's user data tells.
            user.Exp = 10;
            // The server's Exp was raised while the player was at the table, so only the lobby's
            // next user data can carry it.
            NetSender.LeaveGame();
            LoginTests.SettleInLobby();

            // The lobby's user data brought the 10, and the pop-ups then went on to the three-day
            // gift.
            Assert.Equal(10, Me.exp);
            Assert.NotNull(ActivitiesTests.Await<ThreeDayGift>());
        }

        [Fact]
        public void ThreeDayGiftShowsTheDayAndIsClaimedOnce()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // Signed today keeps the check-in pop-up away, so the three-day gift is the pop-up
            // that is awaited.
            UserState user = Returning(2101, 10000, true);
            try
            {
                ThreeDayGift gift = ActivitiesTests.Await<ThreeDayGift>();
                // One frame lets the gift fill in its texts.
                Fixture.Frames(1);
                Assert.Equal("第1天", gift.textDay.text);
                Assert.Equal("今日可领取", gift.textState.text);

                gift.OnBtnGet();
                ActivitiesTests.CloseReward();
                Fixture.FramesUntil(() => gift.textLed.text != "");
                Assert.Equal("今日已领取", gift.textState.text);
                Assert.Contains("5000金币", gift.textLed.text);
                // 10000 starting gold plus the 5000 reward is 15000, both on the server and in the
                // client model.
                Assert.Equal(15000, user.Gold);
                Assert.Equal(15000, HandlerPlayerProperty.inst.gold);
                // The tip is read without a frame passing, so the view refuses this press by
                // itself.
                gift.OnBtnGet();
                Assert.Equal("今日奖励已领取，明天再来吧", TipText());
                // Asked again all the same, the server refuses (its answer comes before the info's).
                int refreshed = 0;
                Action<object[]> onRefresh = args => refreshed++;
                EventCenter.Listen(ThreeDayGiftConst.EVT_REFRESH_THREE_DAY_UI, onRefresh);
                // Sent straight to the model, this request reaches the server, which refuses it.
                // Its answer comes before the info's, so the refresh event follows both.
                ThreeDayGiftModel.inst.ReqGetReward();
                ThreeDayGiftModel.inst.ReqActInfo();
                Fixture.FramesUntil(() => refreshed > 0);
                EventCenter.Ignore(ThreeDayGiftConst.EVT_REFRESH_THREE_DAY_UI, onRefresh);
                // No reward view opened and the gold is still 15000.
                Assert.Null(UI.popup.GetComponentInChildren<GameRewardView>());
                Assert.Equal(15000, user.Gold);
            }
            finally
            {
                // Clearing the claimed days lets later tests find the gift due again.
                user.GiftDaysClaimed.Clear();
            }
        }

        [Fact]
        public void MailReadsTheWelcomeAndTakesItsAttachmentsOnce()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Returning(2101, 10000, true);
            try
            {
                // The mail button's dot shows while a mail is unread or holds attachments.
                GameObject dot = UnityEngine.Object.FindObjectsOfType<GameRedDot>().First(red => red.dotName == "message").dot;
                // The welcome mail is unread and holds attachments, so the dot shows once the mail
                // data arrives.
                Fixture.FramesUntil(() => dot.activeSelf);
                // Menu index 1 is the mail button.
                UnityEngine.Object.FindObjectOfType<LobbyMenu>().OnClickButton(1);
                MailView mail = ActivitiesTests.Await<MailView>();
                Fixture.FramesUntil(() => mail.list.childCount == 1);
                Assert.Equal("未读", mail.list.Find("mail_item/state").GetComponent<Text>().text);

                mail.list.Find("mail_item").GetComponent<Button>().onClick.Invoke();
                Fixture.FramesUntil(() => mail.textRewards.text != "");
                Assert.Equal("欢迎来到捕鱼大厅", mail.textTitle.text);
                Assert.Equal("金币x5000 奖章x30", mail.textRewards.text);
                Fixture.Frames(1);
                Assert.Equal("已读", mail.list.Find("mail_item/state").GetComponent<Text>().text);
                // The mail is read now but still holds attachments, so the dot stays.
                Assert.True(dot.activeSelf);

                mail.OnBtnReceive();
                ActivitiesTests.CloseReward();
                Fixture.FramesUntil(() => !mail.btnReceive.activeSelf);
                Assert.False(dot.activeSelf);
                // 10000 plus the mail's 5000 gold is 15000, and the 30 medals land on the server.
                Assert.Equal(15000, HandlerPlayerProperty.inst.gold);
                Assert.Equal(15000, user.Gold);
                Assert.Equal(30, user.Medal);
                // Receiving again opens no reward, because the attachments are gone.
                mail.OnBtnReceive();
                Fixture.Frames(10);
                Assert.Null(UI.popup.GetComponentInChildren<GameRewardView>());
            }
            finally
            {
                // The guest's mail is reset to the welcome mail and its medals to 0 for later
                // tests.
                user.Mails.Clear();
                user.Mails.AddRange(FishServer.Mail.Welcome());
                user.Medal = 0;
            }
        }

        [Fact]
        public void RedeemCodeGivesItsRewardOnceAndRefusesAUsedOrAWrongCode()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Returning(2101, 10000, true);
            try
            {
                // Menu index 4 is the code button.
                UnityEngine.Object.FindObjectOfType<LobbyMenu>().OnClickButton(4);
                CodeView code = ActivitiesTests.Await<CodeView>();
                // Spaces around the code do not stop it from being accepted.
                code.inputCode.text = " FISH2026 ";
                code.OnBtnOK();
                Assert.Equal("2万", ActivitiesTests.Await<GameRewardView>().transform.Find("item0/count").GetComponent<Text>().text);
                // 10000 plus the code's 20000 is 30000.
                Assert.Equal(30000, user.Gold);

                code.OnBtnOK();
                Fixture.FramesUntil(() => TipText() == "对不起,您已经用过这个兑换码了！");
                Assert.Equal("对不起,您已经用过这个兑换码了！", TipText());
                code.inputCode.text = "FISH2025";
                code.OnBtnOK();
                Fixture.FramesUntil(() => TipText() == "对不起,您输入的兑换码有误,请重新输入！");
                Assert.Equal("对不起,您输入的兑换码有误,请重新输入！", TipText());
                Assert.Equal(30000, user.Gold);
            }
            finally
            {
                // Clearing the used codes lets the same code be redeemed in later tests.
                user.CodesUsed.Clear();
            }
        }

        [Fact]
        public void ExchangeShopListsTheMedalProductsAndExchangesOneForMedals()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Returning(2101, 10000, true);
            // A copy of the guest's items, so the finally block can put them back.
            Dictionary<int, int> kept = new Dictionary<int, int>(user.Items);
            try
            {
                // 25 medals buy the 20-medal product and leave 5, which is too few for the
                // 10-medal one.
                user.Medal = 25;
                UnityEngine.Object.FindObjectOfType<LobbyMenu>().OnClickButton(6);
                HuanquShop shop = ActivitiesTests.Await<HuanquShop>();
                Fixture.Frames(1);
                Transform[] rows = Enumerable.Range(0, shop.list.childCount).Select(shop.list.GetChild).ToArray();
                Assert.Equal(new[] { "锁定x5", "冰冻x5" }, rows.Select(r => r.Find("name").GetComponent<Text>().text));
                Assert.Equal(new[] { "10奖章", "20奖章" }, rows.Select(r => r.Find("price").GetComponent<Text>().text));

                rows[1].Find("btn_exchange").GetComponent<Button>().onClick.Invoke();
                Fixture.FramesUntil(() => LoginTests.BoxText() == "兑换成功!");
                Assert.Equal(5, user.Medal);
                // The 20-medal row gives five of item 3102.
                Assert.Equal(kept.GetValueOrDefault(3102) + 5, user.Items[3102]);
                // The bag receives the new count a little later, so the test waits for it before
                // closing the box.
                Fixture.FramesUntil(() => Bag.inst.GetItemInfoById(3102)?.count == user.Items[3102]);
                LoginTests.PressOk();
                rows[0].Find("btn_exchange").GetComponent<Button>().onClick.Invoke();
                Fixture.FramesUntil(() => LoginTests.BoxText() == "奖章不足");
                Assert.Equal(5, user.Medal);
                // The refused exchange leaves item 3101 at its count.
                Assert.Equal(kept.GetValueOrDefault(3101), user.Items.GetValueOrDefault(3101));
            }
            finally
            {
                user.Medal = 0;
                BagWindowTests.Restore(user, kept);
            }
        }
    }
}
