/*
 * Walks the lobby's player windows end to end against the local login and game servers: profile
 * edits and phone binding, the VIP tier display, wing equipping, and the settings with account
 * deletion. Each test sets fields on the guest's server-side UserState from LobbyTests.Guest, then
 * calls LobbyTests.Returning so the client logs in again and reads them. Changes made from the
 * client are then checked both in the window and on that UserState. Every test puts back what it
 * changed in a finally block, because later tests keep using the account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FishServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The profile, VIP, wing and settings windows as the lobby opens them, with the server stand-in.</summary>
    public class ProfileTests
    {
        [Fact]
        public void ProfileChangesSexHeadAndNameFreeOnceThenForDiamonds()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            string name = user.Name;
            // The value is saved so the finally block can restore it after the logins below.
            string auto = Global.loginTypeAuto;
            try
            {
                user.Sex = 0;
                user.Level = 2;
                // Logging in again makes the client read the Sex and Level set above. The account
                // now holds 50 diamonds, which the free rename below leaves untouched.
                LobbyTests.Returning(2101, 10000, true, 50);
                UserInfo info = Popup.Show<UserInfo>("ui_lobby", "user_info");
                Fixture.Frames(2);
                // The name is shown cut by CheckUserNameLengthLimit at 14. A level-2 guest without
                // VIP gets the plain-user label.
                Assert.Equal(Utils.CheckUserNameLengthLimit(name, 14), info.textName.text);
                Assert.Equal("普通用户", info.textVip.text);
                Assert.Equal("Lv2", info.textLevel.text);

                info.boyTog.isOn = true;
                // Ticking a toggle sends the change to the server. The wait is for Me.sex to come
                // back, and the server's copy is checked afterwards.
                Fixture.FramesUntil(() => Me.sex == 1);
                Assert.Equal(1, user.Sex);
                // The two toggles are one group: ticking girl unticks boy.
                info.girlTog.isOn = true;
                Assert.False(info.boyTog.isOn);
                Fixture.FramesUntil(() => Me.sex == 0);

                info.OnBtnHead();
                // Picking head_3 closes the head picker, and the new sprite arrives a few frames
                // later.
                UI.popup.Find("user_info_head").GetComponent<UserInfoHead>().OnBtnHead("head_3");
                Fixture.FramesUntil(() => info.head.sprite != null && info.head.sprite.name == "head_3");
                Assert.Null(UI.popup.Find("user_info_head"));

                info.OnBtnChangeName();
                Fixture.FramesUntil(() => UI.popup.Find("user_name") != null);
                ChangeName rename = UI.popup.Find("user_name").GetComponent<ChangeName>();
                Assert.Equal("本次改名免费", rename.textCost.text);
                // The eight-character name is refused, so the first OK changes nothing and the
                // window is still there for the second, shorter name.
                rename.inputName.text = "一二三四五六七八";
                rename.OnBtnOK();
                rename.inputName.text = "大白鲨";
                rename.OnBtnOK();
                Fixture.FramesUntil(() => info.textName.text == "大白鲨");
                Assert.Equal("大白鲨", user.Name);
                // The first rename is free, so the diamonds stay at 50. The rename window closes
                // itself a frame later, and Assert.False on a Unity object passes once that object
                // is destroyed.
                Assert.Equal(50, user.Diamond);
                Fixture.Frames(1);
                Assert.False(rename);

                info.OnBtnChangeName();
                Fixture.FramesUntil(() => UI.popup.Find("user_name") != null);
                rename = UI.popup.Find("user_name").GetComponent<ChangeName>();
                // After one rename the window asks for diamonds. With 50 the server refuses, the
                // name stays, and the message box has to be dismissed.
                Assert.Equal("本次改名需要消耗钻石", rename.textCost.text);
                rename.inputName.text = "小丑鱼";
                rename.OnBtnOK();
                Fixture.FramesUntil(() => LoginTests.BoxText() == "钻石不足");
                Assert.Equal("大白鲨", user.Name);
                LoginTests.PressOk();

                // A guest is to bind a number: the account upgrade shows and leads to the certification.
                Assert.True(info.accountUpgrade.gameObject.activeSelf);
                info.OnBtnAccountUpgrade();
                // Opening the upgrade hides the profile window rather than destroying it.
                Assert.False(info.gameObject.activeSelf);
                Authentication window = UnityEngine.Object.FindObjectOfType<Authentication>();
                // On the phone page, with its close button.
                Assert.True(window.vcode_panel.activeSelf && window.closeBtn.activeSelf && !window.card_panel.activeSelf);

                // A phone bound: its reward once, counted once, and the next login knows the phone.
                long gold = user.Gold;
                // The first bind shows a reward view with the 10000 gold in its short form, and
                // moves the window on from the phone page to the card page.
                window.mobileIF.text = "13800138000";
                window.vcode.text = "1234";
                window.OnBindUserBtn();
                Assert.Equal("1万", ActivitiesTests.Await<GameRewardView>().transform.Find("item0/count").GetComponent<Text>().text);
                ActivitiesTests.CloseReward();
                Assert.True(window.card_panel.activeSelf && !window.vcode_panel.activeSelf);
                // A second bind brings no new reward view. Gold has risen by 10000 exactly once,
                // both on the server and in HandlerPlayerProperty.
                window.OnBindUserBtn();
                Fixture.Frames(20);
                Assert.Null(UI.popup.GetComponentInChildren<GameRewardView>());
                Assert.Equal(gold + 10000, user.Gold);
                Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
                window.OnCloseBtn();
                // A fresh login reads the bound phone back into Me.mobile.
                LoginTests.LogIn();
                Assert.Equal(13800138000, Me.mobile);

                // A code login with the bound phone reaches that account.
                LoginUI login = LoginTests.OpenLogin();
                // OnPrivateCheckBoxClick toggles the agreement box before the code login is tried.
                login.OnPrivateCheckBoxClick();
                LoginPanel panel = login.accountPanel.GetComponent<LoginPanel>();
                panel.vcodeMobile.text = "13800138000";
                panel.vcode.text = "1234";
                panel.OnVcodeLoginBtnClick();
                Fixture.FramesUntil(() => Global.currentScene == "lobby");
                // The code login lands on the same account that bound the phone.
                Assert.Equal(user.UserId, Me.userId);
            }
            finally
            {
                Global.loginTypeAuto = auto;
                // Renamed is reset as well so that the next rename is free again, and the phone,
                // name, level and head url return to where the test found them.
                user.Mobile = null;
                user.Name = name;
                user.Level = 1;
                user.Renamed = false;
                user.Purl = "";
            }
        }

        [Fact]
        public void VipShowsProgressToTheNextTierAndBrowsesTheTiersDescriptions()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            try
            {
                // With VipLevel 1 and 150 exp the window shows 15/30 and 15 still to charge, with
                // a slider of 0.5. The shown exp is the raw value divided by 10: 150 / 10 = 15,
                // and 15 of 30 is 0.5.
                user.VipLevel = 1;
                user.VipExp = 150;
                LobbyTests.Returning(2101, 10000, true);
                UnityEngine.Object.FindObjectOfType<VipBtn>().OnBtnVIP();
                VipView vip = UI.popup.Find("vip").GetComponent<VipView>();
                Fixture.Frames(2);

                Assert.Equal("VIP1", vip.textCurVip.text);
                Assert.Equal("VIP2", vip.textNextVip.text);
                Assert.Equal(0.5f, vip.slideVip.value);
                Assert.Equal("15", vip.textMoreCharge.text);
                Assert.Equal("15/30", vip.textVipExp.text);

                // The fourth cell, at index 3, shows VIP4's privileges: three description lines
                // are filled and the fourth is hidden.
                vip.scrollView.content.GetChild(3).GetComponent<VipCell>().OnBtnItem();
                Assert.Equal("VIP4特权", vip.vipName.text);
                Assert.Equal(new[] { "每日赠送金币补足", "解锁狂暴技能", "商城购买加赠5%" }, Array.ConvertAll(vip.textDes, t => t.text)[..3]);
                Assert.False(vip.textDes[3].gameObject.activeSelf);
                // Five steps right reach VIP9, where the right button hides. Nine steps back end
                // on VIP1, not VIP0, so stepping stops at the first tier and the left button hides
                // there.
                for (int i = 0; i < 5; i++)
                {
                    vip.OnBtnAdd();
                }
                Assert.Equal("VIP9特权", vip.vipName.text);
                Assert.False(vip.btnRight.gameObject.activeSelf);
                Assert.Equal(5, Array.FindAll(vip.textDes, t => t.gameObject.activeSelf).Length);
                for (int i = 0; i < 9; i++)
                {
                    vip.OnBtnSub();
                }
                Assert.Equal("VIP1特权", vip.vipName.text);
                Assert.False(vip.btnLeft.gameObject.activeSelf);

                // The shop button closes the VIP window and opens either the charge window or the
                // shop window.
                vip.OnBtnShop();
                Fixture.Frames(1);
                Assert.False(vip);
                Assert.True(UI.popup.Find("charge") != null || UI.popup.Find("shop") != null);
            }
            finally
            {
                user.VipLevel = 0;
                user.VipExp = 0;
            }
        }

        [Fact]
        public void VipProgressCountsFromTheServersNextTier()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            try
            {
                user.VipLevel = 3;
                user.VipExp = 1905;
                LobbyTests.Returning(2101, 10000, true);
                VipView vip = Popup.Show<VipView>("ui_lobby", "vip");
                Fixture.Frames(2);

                // Me.vipExpNext comes from the server's next tier, 3000 at level 3. The slider
                // uses the raw ratio 1905 / 3000. The amount still to charge is (3000 - 1905) / 10
                // = 109.5, shown as 109.
                Assert.Equal(3000, Me.vipExpNext);
                Assert.Equal(1905f / 3000, vip.slideVip.value);
                Assert.Equal("109", vip.textMoreCharge.text);
                Assert.Equal("VIP4", vip.textVip.text);
                vip.CloseWindow();

                // At level 9 there is no next tier, so the top-tier text replaces the progress
                // block.
                user.VipLevel = 9;
                LobbyTests.Returning(2101, 10000, true);
                vip = Popup.Show<VipView>("ui_lobby", "vip");
                Fixture.Frames(2);
                Assert.True(vip.textHigh.gameObject.activeSelf);
                Assert.False(vip.vipInfo.activeSelf);
            }
            finally
            {
                user.VipLevel = 0;
                user.VipExp = 0;
            }
        }

        [Fact]
        public void WingsPreviewEquipAndTakeOffOnceEachWithTheirDaysLeft()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            // The item counts are copied so that Restore can put them back in the finally block.
            Dictionary<int, int> kept = new Dictionary<int, int>(user.Items);
            int dressed = 0;
            Action<object[]> onDress = args => dressed++;
            EventCenter.Listen("wing_dress", onDress);
            try
            {
                // 3901 runs out three days and a minute from now, which shows as three days left.
                // 3905 is set to Wings.Forever.
                user.Wings[3901] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3 * 86400 + 60;
                user.Wings[3905] = Wings.Forever;
                // A wing whose hours have ended is not worn.
                user.Wings[3903] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60;
                // Dressing the expired 3903 leaves no wing worn after the login, so dressedWingId
                // is 0.
                user.DressWing = 3903;
                LobbyTests.Returning(2101, 10000, true);
                Assert.Equal(0, Wing.inst.dressedWingId);
                // Button 2 of the lobby menu opens the notice window. Its toChibang jump opens the
                // window named gun, which holds the WingView.
                UnityEngine.Object.FindObjectOfType<LobbyMenu>().OnClickButton(2);
                UI.popup.Find("notice").GetComponentInChildren<NoticeItemClick>().JumpTo("toChibang");
                Fixture.FramesUntil(() => UI.popup.Find("gun") != null);
                WingView view = UI.popup.Find("gun").GetComponentInChildren<WingView>();
                Fixture.Frames(1);

                // Five wings are listed, and 3901 is selected first with its days left and its
                // description.
                Assert.Equal(5, view.scrollGunChange.content.childCount);
                Assert.Equal(3901, view.wingId);
                Assert.Equal("有效期剩余3天", view.lebTimeText.text);
                Assert.Equal(" ·技能时间延长3秒\n ·免疫1次破产", view.wingDes.text);
                Assert.Equal("装备", view.btnText.text);
                // Equipping and then taking off each raise wing_dress exactly once, counted in
                // dressed. The button label swaps between equip and take off, and the server's
                // DressWing follows.
                view.OnBtnEquip();
                Fixture.FramesUntil(() => Wing.inst.dressedWingId == 3901);
                Fixture.Frames(2);
                Assert.Equal(1, dressed);
                Assert.Equal("已装备", view.wearTip.text);
                Assert.Equal("卸载", view.btnText.text);
                Assert.Equal(3901, user.DressWing);

                view.OnBtnEquip();
                Fixture.FramesUntil(() => Wing.inst.dressedWingId == 0);
                Fixture.Frames(2);
                Assert.Equal(2, dressed);
                Assert.Equal("已卸载", view.wearTip.text);

                // The second item is a wing the guest lacks. Its button offers to get it, and
                // pressing it shows a message box saying where the wing comes from.
                view.scrollGunChange.content.GetChild(1).GetComponent<WingItem>().OnBtnClick();
                Assert.Equal("获取", view.btnText.text);
                view.OnBtnEquip();
                Assert.Equal("参加活动可获得此翅膀", LoginTests.BoxText());
                LoginTests.PressOk();
                // The fifth item shows the permanent time text and hides its description.
                view.scrollGunChange.content.GetChild(4).GetComponent<WingItem>().OnBtnClick();
                Assert.Equal("永久", view.lebTimeText.text);
                Assert.False(view.wingDes.gameObject.activeSelf);
            }
            finally
            {
                EventCenter.Ignore("wing_dress", onDress);
                BagWindowTests.Restore(user, kept);
            }
        }

        [Fact]
        public void SettingsAreSavedAndTakenAtTheNextStartAndTheAccountIsDeletedThroughTheSdk()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            try
            {
                LobbyTests.Returning(2101, 10000, true);
                UnityEngine.Object.FindObjectOfType<LobbyMenu>().OnClickButton(3);
                Setting setting = UI.popup.Find("setting").GetComponent<Setting>();
                Fixture.Frames(2);
                // One toggle of a group on at a time: the saved level's, then the one clicked.
                Func<UIToggleGroup, bool[]> ons = group => group.GetComponentsInChildren<Toggle>().Select(toggle => toggle.isOn).ToArray();
                // With nothing saved, quality and frame rate both sit on the middle toggle, which
                // matches the PlayerPrefs default of 1.
                Assert.Equal(new[] { false, true, false }, ons(setting.groupQuality));
                Assert.Equal(new[] { false, true, false }, ons(setting.groupFPS));
                // Raising the quality asks for confirmation first, and after OK the third toggle
                // is on. Each choice is saved to PlayerPrefs at once as its toggle index.
                setting.groupQuality.transform.GetChild(2).GetComponent<Toggle>().isOn = true;
                Assert.Equal("上调画质可能会造成手机发热、卡顿、掉帧的情况，确认调整吗？", LoginTests.BoxText());
                LoginTests.PressOk();
                setting.groupFPS.transform.GetChild(0).GetComponent<Toggle>().isOn = true;
                Assert.Equal(new[] { false, false, true }, ons(setting.groupQuality));
                Assert.Equal(new[] { true, false, false }, ons(setting.groupFPS));
                setting.sliderMusic.value = 0.3f;
                setting.sliderEffect.value = 0.6f;
                Assert.Equal(2, PlayerPrefs.GetInt("quality_level", 1));
                Assert.Equal(0, PlayerPrefs.GetInt("fps_level", 1));

                setting.OnBtnProtocol();
                setting.OnBtnPrivacy();
                Assert.Equal("protocol", UI.popup.Find("user_protocol").GetComponent<Legal>().viewType);
                Assert.Equal("privacy", UI.popup.Find("privacy").GetComponent<Legal>().viewType);

                // The next start: the lobby takes the volumes, a table the quality and frame rate.
                Audio.SetMusicVolume(1);
                LobbyTests.Returning(2101, 10000, true);
                // The looping AudioSource plays the music. After the login it has taken the saved
                // 0.3, even though SetMusicVolume(1) was called just before.
                Assert.Equal(0.3f, Array.Find(Global.inst.GetComponents<AudioSource>(), source => source.loop).volume);
                Logic.EnterRoom(28001);
                Fixture.FramesUntil(() => Game.playing);
                // On entering a table, the saved quality index 2 becomes QualitySettings.level 3
                // and the frame-rate index 0 becomes a target of 30.
                Assert.Equal(3, QualitySettings.level);
                Assert.Equal(30, Application.targetFrameRate);

                // Deleted from the lobby: the login scene's own sign-in is a new guest.
                long deleted = LobbyTests.Returning(2101, 10000, true).UserId;
                bool signedOut = false;
                Action<object[]> onOut = args => signedOut = true;
                EventCenter.Listen("login_out_ret", onOut);
                // Deleting the account signs out, which raises login_out_ret. It then returns to
                // the login scene, which signs in as a new guest with a different id.
                Popup.Show<Setting>("ui_common", "setting").OnBtnDeleteAccount();
                Fixture.FramesUntil(() => Global.currentScene == "login");
                EventCenter.Ignore("login_out_ret", onOut);
                Assert.True(signedOut);
                Fixture.FramesUntil(() => Me.userId > 0);
                Assert.NotEqual(deleted, Me.userId);
                // The later tests play this new guest, who has seen the lobby's flap-face notice as the deleted one had.
                NoticeFlapData.inst.FlapUserId = Me.userId;
            }
            finally
            {
                // The saved settings and volumes are cleared so that later tests start from the
                // defaults.
                PlayerPrefs.DeleteKey("quality_level");
                PlayerPrefs.DeleteKey("fps_level");
                PlayerPrefs.DeleteKey("music_volume");
                PlayerPrefs.DeleteKey("effect_volume");
                Audio.SetMusicVolume(1);
                Audio.SetEffectVolume(1);
            }
        }
    }
}
