/*
 * Runs the login scene against a local game server and web API. It covers guest and account
 * sign-ins, the privacy box, the protocol pages, the start view, account switching, real-name
 * checks and play-time checks, lost connections and pushed logouts. Servers starts both ends and
 * points the client at them; disposing it closes the client's connection before the servers stop.
 * The lobby tests reuse the helpers: OpenLogin loads the scene, LogIn and SettleInLobby wait until
 * the lobby stays put, and BoxText and PressOk read and answer the message box. Tests that change
 * Global.loginTypeAuto restore it in finally.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.talnotia.plugin.framework;
using FishServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The login scene as the host builds it, the native SDK stand-in and the server stand-in.</summary>
    public class LoginTests
    {
        /// <summary>The web API and the game socket, the client pointed at them.</summary>
        internal sealed class Servers : IDisposable
        {
            public readonly HttpServer Http;
            /// <summary>
            /// Port 0 lets the system pick a free port, which is read back later as Game.Port.
            /// </summary>
            public readonly GameServer Game = new GameServer(0);

            /// <summary>With bind false, for a test whose boot binds Handler.</summary>
            public Servers(bool bind = true)
            {
                // The game socket first, so the port probed for the web API is not given to it.
                Game.Start();
                // PointClientAtServer returns the web API that the client now talks to.
                Http = StartTests.PointClientAtServer();
                if (bind)
                {
                    HandlerTests.Bind();
                }
                // The web API is given the game port before it starts, so its answers send the
                // client to this game server.
                Http.GamePort = Game.Port;
                Http.Start();
            }

            public void Dispose()
            {
                // The client's connection goes first, then the game server, then the web API.
                NetMonitor.Inst.Close();
                Game.Stop();
                Http.Stop();
                // Only a CDN directory whose path contains fish-cdn- is deleted, along with its
                // contents.
                if (Http.CdnDir.Contains("fish-cdn-"))
                {
                    System.IO.Directory.Delete(Http.CdnDir, true);
                }
            }
        }

        /// <summary>The login scene; with no auto-login type it waits for the player's choice.</summary>
        internal static LoginUI OpenLogin(string autoLoginType = null)
        {
            // Null becomes the empty string, which means no auto-login.
            Global.loginTypeAuto = autoLoginType ?? "";
            SceneManager.LoadScene("login");
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<LoginUI>() != null);
            // One frame more after the LoginUI appears lets the scene finish starting before it is
            // returned.
            Fixture.Frames(1);
            return UnityEngine.Object.FindObjectOfType<LoginUI>();
        }

        internal static string BoxText()
        {
            GameObject text = GameObject.Find("MessageBox/message_box/text");
            // Null when no message box is open.
            return text != null ? text.GetComponent<Text>().text : null;
        }

        internal static void PressOk()
        {
            GameObject.Find("MessageBox/message_box/btn_ok").GetComponent<Button>().onClick.Invoke();
            // The frame after the press lets the box close.
            Fixture.Frames(1);
        }

        [Fact]
        public void GuestLogsInByItselfThroughTheSdkAndTheGameServerIntoTheLobby()
        {
            using Servers servers = new Servers();
            // The current auto-login type is passed on and then restored, whatever the test does.
            string auto = Global.loginTypeAuto;
            try
            {
                OpenLogin(auto);
                Fixture.FramesUntil(() => Global.currentScene == "lobby");
            }
            finally
            {
                Global.loginTypeAuto = auto;
            }

            Assert.Equal("lobby", Global.currentScene);
            Assert.Equal("Guest" + Me.userId, Me.name);
            Assert.NotNull(RoomList.inst.GetRoomInfo(28001));
            // The SDK login saved its type and the user id for the next start.
            Assert.Equal("tyGuest", PlayerPrefs.GetString("last_login_type"));
            Assert.Equal((int)Me.userId, PlayerPrefs.GetInt("login_userId"));
        }

        [Fact]
        public void LoginButtonsRefuseUntilThePrivacyBoxIsTickedAndDisagreeingAsksToQuit()
        {
            using Servers servers = new Servers();
            string auto = Global.loginTypeAuto;
            try
            {
                LoginUI login = OpenLogin();
                Assert.True(login.loginButtons.leftLoginBtn.gameObject.activeSelf);
                // The start view, whose play button connects, waits for a sign-in.
                Assert.False(login.startView.activeSelf);
                login.OnLeftLoginBtn();
                // Until the privacy box is ticked, the login button only shows this box.
                Assert.Equal("请阅读并同意《用户协议》和《隐私政策》", BoxText());
                PressOk();
                login.OnDisagreeBtnClick();
                Assert.Equal("您是否要退出游戏？", BoxText());
                // Cancelling the quit box leaves the login view open with no box shown.
                GameObject.Find("MessageBox/message_box/btn_cancel").GetComponent<Button>().onClick.Invoke();
                Fixture.Frames(1);
                Assert.True(login.loginView.activeSelf);
                Assert.Null(BoxText());

                // Ticking the box lets the same button log in.
                login.OnPrivateCheckBoxClick();
                login.OnLeftLoginBtn();
                Fixture.FramesUntil(() => Global.currentScene == "lobby");
            }
            finally
            {
                Global.loginTypeAuto = auto;
            }

            Assert.Equal("lobby", Global.currentScene);
        }

        [Fact]
        public void ProtocolAndPrivacyPagesOpenInTheWebView()
        {
            using Servers servers = new Servers();
            string auto = Global.loginTypeAuto;
            try
            {
                LoginUI login = OpenLogin();
                login.OnUserProtocolBtnClick();
                login.OnPrivacyBtnClick();
                // Thirty frames give both web views time to open.
                Fixture.Frames(30);
            }
            finally
            {
                Global.loginTypeAuto = auto;
            }

            string[] urls = UnityEngine.Object.FindObjectsOfType<UniWebView>().Select(view => view.Url).ToArray();
            Assert.Equal(2, urls.Length);
            // Each url carries a ?t= query after the page address.
            Assert.Contains(urls, url => url.StartsWith(Global.protocolUrl + "?t="));
            Assert.Contains(urls, url => url.StartsWith(Global.privacyUrl + "?t="));
        }

        /// <summary>The login screen of the login scene loaded next.</summary>
        private static LoginUI Reopened(LoginUI old)
        {
            // Waits for a LoginUI other than the old one, which means the next login scene has
            // loaded.
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<LoginUI>() is LoginUI now && now != old);
            Fixture.Frames(1);
            return UnityEngine.Object.FindObjectOfType<LoginUI>();
        }

        [Fact]
        public void KnownPlayerAgreesToTheStartViewSwitchesToAnotherAccountOfTheDeviceAndIsLoggedInAgainByItsToken()
        {
            using Servers servers = new Servers();
            // While getconn refuses, each sign-in comes back to the login scene with its player known.
            servers.Http.Maintenance = true;
            // Logging out first means this start has no known player until a sign-in.
            Me.ForceLogout();
            string auto = Global.loginTypeAuto;
            try
            {
                LoginUI login = OpenLogin();
                login.OnPrivateCheckBoxClick();
                LoginPanel panel = login.accountPanel.GetComponent<LoginPanel>();
                panel.passwordMobile.text = "13800000001";
                panel.password.text = "secret";
                // A mobile number and password sign in as an account separate from the guest.
                panel.OnPasswordLoginBtnClick();
                Fixture.FramesUntil(() => Me.userId > 0);
                long account = Me.userId;
                login = Reopened(login);
                login.OnPrivateCheckBoxClick();
                // With the box ticked, the left button signs in as the device's guest, which gets
                // a different user id.
                login.OnLeftLoginBtn();
                Fixture.FramesUntil(() => Me.userId != account);
                long guest = Me.userId;
                login = Reopened(login);

                // The start view names the player as the server keeps it.
                UserState user = UserState.Get((int)guest);
                int level = user.Level;
                // The level is changed on the server, and the start view must show 7 from there.
                // The old level goes back right after.
                user.Level = 7;
                login.OnAgreeBtnClick();
                Fixture.FramesUntil(() => login.userText.text.EndsWith("Lv7"));
                user.Level = level;
                Assert.True(login.startView.activeSelf);
                // The start view's text is the id, then the server's name in brackets, then the
                // level.
                Assert.Equal(guest + " (" + user.Name + ") Lv7", login.userText.text);
                Assert.True(login.startView.GetComponent<StartView>().otherBtn.activeSelf);

                // The web API answers again, so the chosen account can now reach the lobby.
                servers.Http.Maintenance = false;
                login.OnChoiceAccount();
                Transform list = login.accountPanel.GetComponent<LoginPanel>().accountList;
                // Both accounts that signed in on this device are listed.
                Assert.Equal(2, list.childCount);
                Transform item = Enumerable.Range(0, 2).Select(list.GetChild).Single(t => t.Find("text").GetComponent<Text>().text == account.ToString());
                item.GetComponent<Button>().onClick.Invoke();
                Fixture.FramesUntil(() => Global.currentScene == "lobby");
                Assert.Equal(account, Me.userId);

                // The next start: agreeing again signs the saved account in by its token.
                NetMonitor.Inst.Close();
                // With the connection closed and the player logged out, the next login scene
                // starts like a fresh launch.
                Me.ForceLogout();
                OpenLogin().OnAgreeBtnClick();
                Fixture.FramesUntil(() => Me.userId != 0);
            }
            finally
            {
                Global.loginTypeAuto = auto;
            }

            // The token login signed in the account saved last, which is the one picked from the
            // list.
            Assert.Equal(PlayerPrefs.GetInt("login_userId"), Me.userId);
        }

        [Fact]
        public void PlayTimeUsedUpUnverifiedAtLoginOpensTheAuthenticationWindowWithItsTip()
        {
            using Servers servers = new Servers();
            // No play allowance and not verified: the first check must refuse.
            FrameworkHelper.playAllowance = 0;
            Global.verified = false;
            // The check is held off until the connection is up.
            Global.nextCheckTime = int.MaxValue;
            // A game server that never answers the login, so the login screen stays.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            // A listener on port 0 takes any free port. It accepts the connection but never
            // answers.
            silent.Start();
            try
            {
                OpenLogin();
                NetMonitor.Inst.Connect("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port);
                Fixture.FramesUntil(() => NetMonitor.Inst.CheckState());
                // With the connection up, the check becomes due at once.
                Global.nextCheckTime = 0;
                Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Authentication>() != null);
            }
            finally
            {
                silent.Stop();
                // The allowance and the auto-login type go back to what the other tests expect.
                FrameworkHelper.playAllowance = 3600;
                Global.loginTypeAuto = "tyGuest";
            }

            Authentication window = UnityEngine.Object.FindObjectOfType<Authentication>();
            int limit = Certificate.inst.loginLimitCode;
            // The limit is not kept for the tests after this one.
            Certificate.inst.loginLimitCode = Me.authenLimit = 0;
            // 30003 unverified, 30004 a minor (as an earlier test may have left this device's guest).
            Assert.Contains(limit, new[] { 30003, 30004 });
            Assert.Contains("根据国家新闻出版署", window.tips_text.text);
            Assert.True(window.tips_panel.activeSelf);
        }

        [Fact]
        public void AuthenticationRefusesMalformedIdCardsAndPhonesAndTheAcceptedIdentitySetsTheAge()
        {
            // No servers here: an empty scene with its own canvas and pop-up layer, and the scene
            // named lobby.
            Fixture.EmptyScene();
            UI.canvas = Fixture.Canvas(1136, 640).transform;
            UI.popup = new GameObject("Popup").transform;
            UI.popup.SetParent(UI.canvas);
            Global.currentScene = "lobby";
            System.Collections.Generic.List<MsgCheckIdentify> checks = new System.Collections.Generic.List<MsgCheckIdentify>();
            // Each check's answer is kept so that verified, age and remaining time can be compared
            // in order.
            Action<object[]> onCheck = args => checks.Add(new MsgCheckIdentify((Newtonsoft.Json.Linq.JObject)args[0]));
            EventCenter.Listen("check_useridentify_success", onCheck);
            SDKInterface sdk = Framework4Unity.Instance.sdkInterface;
            sdk.loginByType("tyGuest");
            // One frame lets the guest login finish, so Global.token is set.
            Fixture.Frames(1);
            Authentication window = Popup.Show<Authentication>("ui_base", "authentication");
            Assert.True(window.card_panel.activeSelf);

            // A 17-digit card is refused with a box before anything is checked.
            window.icard.text = "11010119900307123";
            window.OnUserIdentify();
            Assert.Equal("身份证格式错误,请检查您的输入！", BoxText());
            PressOk();
            // A 7-digit phone number is refused with a tip rather than a box.
            window.mobileIF.text = "1380000";
            window.OnSendVcodeBtn();
            Assert.Equal("手机号验证码错误", GameObject.Find("Canvas/message_tip/text").GetComponent<Text>().text);
            // This first check, made before any identity is given, answers unverified.
            sdk.CheckUserIdentify(Global.token, false, 60);
            // The SDK's own real-name view (realNameSdk is not "tuyoo") is not done before an identity is accepted.
            window.OnGoBtn();
            // Going on before an identity is accepted opens no box.
            Fixture.Frames(1);
            Assert.Null(BoxText());
            // An 18-digit card for someone born in 2014 is accepted.
            window.icard.text = "110101201401011236";
            window.OnUserIdentify();
            Fixture.Frames(1);
            // This second check is verified, with an age of DateTime.Today.Year - 2014 and some
            // play time already used.
            sdk.CheckUserIdentify(Global.token, false, 60);
            Fixture.Frames(1);
            // The minor's play time used up yesterday: today's allowance starts again.
            System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            System.Collections.Generic.Dictionary<long, DateTime> firstPlayed = (System.Collections.Generic.Dictionary<long, DateTime>)typeof(FrameworkHelper).GetField("accounts", hidden).GetValue(null);
            // The signed-in user's first play is moved to two hours before today, so the day's
            // allowance starts again.
            firstPlayed[(long)typeof(FrameworkHelper).GetField("signedIn", hidden).GetValue(null)] = DateTime.Today.AddHours(-2);
            sdk.CheckUserIdentify(Global.token, false, 60);
            Fixture.Frames(1);
            EventCenter.Ignore("check_useridentify_success", onCheck);

            Assert.False(window.gameObject.activeSelf);
            Assert.Equal("恭喜您实名认证通过，奖励已发送至您的邮箱，请注意查收！", BoxText());
            // Three checks: before the identity, after it, and after the first play was moved.
            Assert.Equal(new[] { false, true, true }, checks.Select(check => check.verified));
            Assert.Equal(DateTime.Today.Year - 2014, checks[1].age);
            // After the identity some of the hour was already used; after the move nearly the
            // whole hour is left, at least 3500 s.
            Assert.InRange(checks[1].remaining_time, 1, 3600);
            Assert.InRange(checks[2].remaining_time, 3500, 3600);
            PressOk();
            // Once an identity has been accepted, the go button only says the check is done.
            window.OnGoBtn();
            Fixture.Frames(1);
            Assert.Equal("恭喜您完成了实名认证", BoxText());
            // The guest's identity stays with it: other tests give their own.
            ((System.Collections.IDictionary)typeof(FrameworkHelper).GetField("idCards", hidden).GetValue(null)).Clear();
        }

        [Fact]
        public void ConnectedPlayerIsCheckedAgainWhileUnverifiedOrUnderAge()
        {
            using Servers servers = new Servers();
            int checks = 0;
            Action<object[]> onCheck = args => checks++;
            EventCenter.Listen("check_useridentify_success", onCheck);
            // A due time and an interval of 0 make a check run on every frame it is allowed to.
            Global.nextCheckTime = 0;
            Global.checkInterval = 0;
            Global.verified = false;
            NetMonitor.Inst.Connect("127.0.0.1", servers.Game.Port);
            Fixture.FramesUntil(() => NetMonitor.Inst.CheckState());
            // Three frames while connected and unverified.
            Fixture.Frames(3);
            int unverified = checks;
            Global.verified = true;
            Me.authenAge = 17;
            // Verified but aged 17, so the player is still checked.
            Fixture.Frames(3);
            int minor = checks - unverified;
            Me.authenAge = 18;
            // This one frame is left out of the count, so a check sent just before the change is
            // not counted.
            Fixture.Frames(1);
            int before = checks;
            Fixture.Frames(3);
            EventCenter.Ignore("check_useridentify_success", onCheck);

            Assert.True(unverified > 0);
            Assert.True(minor > 0);
            // No checks came in the three frames after the player turned 18.
            Assert.Equal(before, checks);
        }

        /// <summary>Logged in as the guest, by itself, and staying in the lobby.</summary>
        internal static void LogIn()
        {
            OpenLogin("tyGuest");
            SettleInLobby();
        }

        /// <summary>
        /// Until the lobby has stayed for a while: every boot of a test run binds Handler again,
        /// so a login may be finished, and the lobby loaded, more than once.
        /// </summary>
        internal static void SettleInLobby()
        {
            int frames = 0;
            // frames counts consecutive frames in the lobby and starts again at 0 whenever the
            // lobby is left.
            Fixture.FramesUntil(() => (frames = InLobby() ? frames + 1 : 0) >= 10);
        }

        /// <summary>In the lobby, and staying there: its loading overlay is gone, and its pop-ups, which wait for the player's data, have started.</summary>
        internal static bool InLobby()
        {
            SceneLobby lobby = UnityEngine.Object.FindObjectOfType<SceneLobby>();
            // popsDue is private and read by reflection; it is false once the lobby's pop-ups have
            // started.
            return Global.currentScene == "lobby" && GameObject.Find("Canvas/loading") == null
                && lobby != null && !(bool)typeof(SceneLobby).GetField("popsDue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(lobby);
        }

        [Fact]
        public void ServerGoneShowsTheLostConnectionDialogWhoseOkReconnectsOnceItIsBackAndHeartbeatsGoOn()
        {
            using Servers servers = new Servers();
            LogIn();
            int beats = 0;
            Action<object[]> onBeat = args => beats++;
            EventCenter.Listen("socket_recv_heartbeat", onBeat);
            // A second server on the same port, started only after the first one stops, so the
            // client can reconnect to the address it already knows.
            GameServer again = new GameServer(servers.Game.Port);
            try
            {
                servers.Game.Stop();
                // Stopping the server makes the client show the lost-connection box.
                Fixture.FramesUntil(() => BoxText() != null);
                Assert.Equal("网络连接已断开，正在重试", BoxText());
                again.Start();
                // OK is pressed only after the server is back, so the reconnect finds it.
                PressOk();
                Fixture.FramesUntil(() => NetMonitor.Inst.CheckState());
                // Two heartbeats show that the reconnected link keeps beating.
                Fixture.FramesUntil(() => beats >= 2);
            }
            finally
            {
                EventCenter.Ignore("socket_recv_heartbeat", onBeat);
                again.Stop();
            }

            Assert.True(beats >= 2);
            Assert.True(NetMonitor.Inst.CheckState());
        }

        [Fact]
        public void PushedLogoutAndMaintenanceEachShowTheirMessageAndReturnToLogin()
        {
            using Servers servers = new Servers();
            LogIn();
            // A pushed logout shows its info text and clears the user id.
            servers.Game.Push(System.Text.Json.Nodes.JsonNode.Parse("{\"cmd\":\"logout\",\"reason\":1,\"info\":\"elsewhere\"}").AsObject());
            Fixture.FramesUntil(() => BoxText() != null);
            Assert.Equal("elsewhere", BoxText());
            Assert.Equal(0, Me.userId);
            PressOk();
            Fixture.FramesUntil(() => Global.currentScene == "login");
            Assert.Equal("login", Global.currentScene);

            // LogIn left the auto-login type set to the guest, so the login scene signs in again
            // and returns to the lobby.
            Fixture.FramesUntil(() => Global.currentScene == "lobby");
            // With the web API in maintenance and every connection dropped, the client shows the
            // maintenance box.
            servers.Http.Maintenance = true;
            servers.Game.DropAll();
            Fixture.FramesUntil(() => BoxText() != null);
            Assert.Equal("服务器正在更新维护，请稍后再试", BoxText());
            PressOk();
            Fixture.FramesUntil(() => Global.currentScene == "login");
            Assert.Equal("login", Global.currentScene);
            // Back at login, the client stays disconnected.
            Assert.False(NetMonitor.Inst.CheckState());
        }
    }
}
