/*
 * Tests the native SDK bridge reached through Framework4Unity.Instance.sdkInterface. It covers
 * guest and token logins answered through the login_success_ret event, packaged files read from
 * streaming assets, and Escape in the lobby ending in Application.quitting. Answers come on later
 * frames, so each test advances frames with Fixture before checking what its listeners collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class SdkTests
    {
        [Fact]
        public void GuestLoginAnswersOneAccountPerDeviceThroughTheNativeSdk()
        {
            Fixture.EmptyScene();
            List<JObject> logins = new List<JObject>();
            Action<object[]> onLogin = args => logins.Add((JObject)args[0]);
            EventCenter.Listen("login_success_ret", onLogin);
            SDKInterface sdk = Framework4Unity.Instance.sdkInterface;

            sdk.loginByType("tyGuest");
            // The guest login answers on a later frame, never inside the call.
            Assert.Empty(logins);
            Fixture.Frames(1);
            sdk.loginByType("tyGuest");
            Fixture.Frames(1);
            // Logging in with the first answer's token must give the same account as the guest
            // logins.
            sdk.loginByToken((string)logins[0]["token"]);
            Fixture.Frames(1);
            EventCenter.Ignore("login_success_ret", onLogin);

            Assert.Equal(3, logins.Count);
            Assert.True((int)logins[0]["userId"] > 0);
            Assert.False(string.IsNullOrEmpty((string)logins[0]["token"]));
            // All three answers carry one userId, so repeating the guest login on one device
            // creates no new account.
            Assert.All(logins, login => Assert.Equal((int)logins[0]["userId"], (int)login["userId"]));
            Assert.Equal((string)logins[0]["token"], (string)logins[1]["token"]);
        }

        [Fact]
        public void ReadAssetFileGivesThePackagedFile()
        {
            SDKInterface sdk = Framework4Unity.Instance.sdkInterface;

            Assert.Equal(File.ReadAllBytes(System.IO.Path.Combine(Application.streamingAssetsPath, "settings.json")), sdk.readAssetFile("settings.json"));
            // An absent file yields null rather than an exception.
            Assert.Null(sdk.readAssetFile("no_such_file"));
        }

        [Fact]
        public void EscapeInTheLobbyAsksTheSdkToExitAndItsAnswerQuits()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            LobbyTests.Returning(2101, 1000);
            bool quit = false;
            Action onQuit = () => quit = true;
            // Quitting is seen through this event. The handler is removed in finally so later
            // tests don't write this flag.
            Application.quitting += onQuit;
            try
            {
                Fixture.Frames(1);
                // The first frame proves nothing quits before Escape is pressed.
                Assert.False(quit);
                Input.PressKey(KeyCode.Escape);
                Fixture.Frames(2);
            }
            finally
            {
                Application.quitting -= onQuit;
            }
            Assert.True(quit);
        }
    }
}
