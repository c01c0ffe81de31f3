/*
 * Drives the daily sign-in window through the lobby against the test servers. Opened sets the
 * shared guest's signed days and VIP level, logs in, and opens the window from the lobby menu.
 * Taken and Glows read a day card's check mark and glow. The tests sign through the window or
 * through NetSender directly. They then compare the window, the static Sign state and the server's
 * UserState, and put back the VIP level or wings they changed.
 */
using System;
using System.Linq;
using FishServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The daily sign-in window as the lobby's menu opens it, with the server stand-in's days.</summary>
    public class SignInTests
    {
        /// <summary>A returning player with that many days signed (none today), its sign-in window open.</summary>
        private static (UserState, SignIn) Opened(int signDays, int vip = 0)
        {
            // The days and VIP level are set on the server's user before the login below, so the
            // sign-in info the client receives already carries them.
            UserState user = LobbyTests.Guest();
            user.SignDays = signDays;
            user.VipLevel = vip;
            // (The lobby may pop the window up itself, with the same days.)
            LobbyTests.Returning(2101, 10000);
            // Menu button 0 opens the window. Waiting until a SignIn exists, and then one more
            // frame, gives it a frame to fill its cards before the test reads them.
            UnityEngine.Object.FindObjectOfType<LobbyMenu>().OnClickButton(0);
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<SignIn>() != null);
            Fixture.Frames(1);
            return (user, UnityEngine.Object.FindObjectOfType<SignIn>());
        }

        /// <summary>
        /// A card counts as signed when its "check" child is active. day is a zero-based card
        /// index, so day 2 is the third day.
        /// </summary>
        private static bool Taken(SignIn window, int day)
        {
            return window.buttons[day].transform.Find("check").gameObject.activeSelf;
        }

        /// <summary>Whether today's glow sits on that day's card.</summary>
        private static bool Glows(SignIn window, int day)
        {
            Transform card = window.buttons[day].transform;
            // Any direct child with the glow's name counts, wherever it sits among the card's
            // children.
            return Enumerable.Range(0, card.childCount).Any(i => card.GetChild(i).name == "sign_in_qiandao_liuguang");
        }

        [Fact]
        public void WindowShowsTheMonthAndSigningTodayGivesItsDoubledRewardOnce()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            (UserState user, SignIn window) = Opened(2, 1);
            try
            {
                Assert.Equal("2", window.signDay.text);
                // With two days signed, cards 0 and 1 are checked, and card 2, the third day, is
                // today's: unchecked and glowing.
                Assert.True(Taken(window, 0) && Taken(window, 1));
                Assert.False(Taken(window, 2));
                Assert.True(Glows(window, 2));
                Assert.Equal("VIP1", window.buttons[2].transform.Find("ribbon/vip").GetComponent<Text>().text);
                Assert.False(window.buttons[1].transform.Find("ribbon").gameObject.activeSelf);
                // The seventh day's wing, given in hours, shows its days on the special card.
                Assert.Equal("x3天", window.buttons[6].transform.Find("count").GetComponent<Text>().text);
                Assert.Equal("sign_card_purple", window.buttons[6].GetComponent<Image>().sprite.name);
                Assert.True(window.btnSign.activeSelf);

                // Signing is complete once Sign.days reaches 3. After that the third card is
                // checked and the sign button is hidden.
                window.OnBtnSign();
                Fixture.FramesUntil(() => Sign.days == 3);
                Assert.True(Taken(window, 2));
                Assert.False(window.btnSign.activeSelf);
                // The third day's 2000 gold, doubled from VIP 1.
                Assert.Equal(14000, user.Gold);
                Assert.Equal(DateTime.Today, user.LastSigned);
                Fixture.FramesUntil(() => UI.popup.Find("reward_1") != null);
                Assert.Equal("4000", UI.popup.Find("reward_1/item0/count").GetComponent<Text>().text);
                // The menu's dot goes.
                GameRedDot dot = UnityEngine.Object.FindObjectOfType<LobbyMenu>().menus[0].GetComponentInChildren<GameRedDot>();
                Fixture.FramesUntil(() => !dot.dot.activeSelf);
                Assert.False(dot.dot.activeSelf);

                // A second sign the same day is refused: the window asked again shows the day taken.
                NetSender.Sign();
                NetSender.SignInInfo();
                Fixture.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<SignIn>().Length == 2);
                Assert.Equal(3, user.SignDays);
                Assert.Equal(14000, user.Gold);
                Assert.Equal(3, Sign.days);
                Assert.False(Sign.canSign);
            }
            finally
            {
                // The guest user is shared with later tests, so its VIP level goes back to 0 even
                // when an assert fails.
                user.VipLevel = 0;
            }
        }

        [Fact]
        public void OnlyTheNextDayOfTheWindowCanBeSigned()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            (UserState user, SignIn window) = Opened(4);

            // With four days signed, only card 4 (the fifth day) may be signed. Cards 6 and 2 are
            // clicked to show they change nothing.
            window.OnBtnDay(6);
            window.OnBtnDay(2);
            // The info reply opens a second window. Waiting for it lets any sign request from
            // those clicks reach the server before SignDays is checked.
            NetSender.SignInInfo();
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<SignIn>().Length == 2);
            Assert.Equal(4, user.SignDays);

            // Card 4 is the next day, so the server's days go from 4 to 5.
            window.OnBtnDay(4);
            Fixture.FramesUntil(() => Sign.days == 5);
            Assert.Equal(5, user.SignDays);
        }

        [Fact]
        public void TheSeventhDaysWingIsWornForItsHours()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            (UserState user, SignIn window) = Opened(6);
            try
            {
                // Six signed days make this the seventh. Its wing goes into Wings with an expiry
                // in Unix seconds, not into Items.
                window.OnBtnSign();
                Fixture.FramesUntil(() => Wing.inst.InEffect(3901));
                Assert.True(Wing.inst.InEffect(3901));
                // The expiry lies 72 hours after the sign. The minute of slack covers the time
                // between the server's stamp and this check.
                Assert.InRange(user.Wings[3901] - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 72 * 3600 - 60, 72 * 3600);
                Assert.False(user.Items.ContainsKey(3901));
            }
            finally
            {
                // Clearing the wings keeps the shared guest from wearing this one in later tests.
                user.Wings.Clear();
            }
        }

        [Fact]
        public void AfterTheThirtiethDayTheWindowStartsAgain()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            (UserState user, SignIn window) = Opened(30);

            // Thirty signed days start the window again: the counter shows 0, neither the first
            // nor the last card is checked, and the first card glows.
            Assert.Equal("0", window.signDay.text);
            Assert.False(Taken(window, 0) || Taken(window, 29));
            Assert.True(Glows(window, 0));
            window.OnBtnSign();
            // With VIP 0 the first day's gold is not doubled: 10000 + 1000 = 11000.
            Fixture.FramesUntil(() => Sign.days == 1);
            // The first day's gold.
            Assert.Equal(11000, user.Gold);
        }
    }
}
