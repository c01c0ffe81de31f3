using System;
using System.Linq;
using FishServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>Achievements at a table, with the server stand-in's goals on the player's state.</summary>
    public class AchievementTests
    {
        /// <summary>The rows of a list that are shown (not those going at the frame's end).</summary>
        private static Transform[] Rows(Transform list)
        {
            // Children are read by index, so rows come back in sibling order, which is the order
            // the assertions compare against. Rows that are inactive are dropped as well.
            return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t && t.gameObject.activeSelf).ToArray();
        }

        /// <summary>Seated below level 2, catching every fish hit, until the level's unlock is told.</summary>
        private static UserState LevelReached(LoginTests.Servers servers)
        {
            UserState user = TableTests.Seated(servers, 1000);
            // With 99 experience, the first catch that gives any experience takes Exp to 100 or
            // more. The list test later pairs that value with level 2.
            user.Level = 1;
            user.Exp = 99;
            // None reached yet: the achievements closed, as a login gives them.
            user.AchievementOpen = false;
            user.AchievementsReached.Clear();
            user.AchievementsClaimed.Clear();
            user.AchievementPoints = 0;
            user.SignDays = 0;
            // The client flag starts false as well, so the first test can see the unlock turn it
            // on.
            Achievement.inst.isShowAchievement = false;
            // Its banner waits hidden.
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<AchievementUnlock>() != null);
            Assert.False(UnityEngine.Object.FindObjectOfType<AchievementUnlock>().unlock1.gameObject.activeSelf);
            // The original delegate is kept so that the finally block can put it back even if a
            // wait fails.
            Func<int, bool> catches = Table.Catches;
            // Hits catch only while Exp is below 100, so after the level-up catch every later hit
            // misses and the state stays at that first unlock.
            Table.Catches = multiple => user.Exp < 100;
            try
            {
                Input.SetMouse(true, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
                // The server must have recorded a reached achievement and the client must show its
                // banner in the first slot.
                Fixture.FramesUntil(() => user.AchievementsReached.Count > 0 && UnityEngine.Object.FindObjectOfType<AchievementUnlock>().unlock1.gameObject.activeSelf);
                // The mouse is released so that no new shots start after this helper returns.
                Input.SetMouse(false, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            }
            finally
            {
                Table.Catches = catches;
            }
            return user;
        }

        [Fact]
        public void FirstAchievementReachedOpensTheEntryAndShowsItsUnlock()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            bool entry = false;
            // The delegate is kept in a variable because Ignore needs that same instance to remove
            // the listener.
            Action<object[]> onEntry = args => entry = true;
            EventCenter.Listen("show_achievement_btn", onEntry);
            try
            {
                UserState user = LevelReached(servers);

                Assert.True(user.AchievementOpen);
                Assert.True(Achievement.inst.isShowAchievement);
                Assert.NotNull(UnityEngine.Object.FindObjectOfType<AchievementStart>());
                AchievementUnlockItem unlock = UnityEngine.Object.FindObjectOfType<AchievementUnlock>().unlock1;
                Assert.True(unlock.gameObject.activeSelf);
                Assert.Equal("【达到2级】", unlock.desc.text);
                // These 10 points are the ones that claiming the achievement adds in the list
                // test.
                Assert.Equal("10", unlock.textPoint.text);
                // The banner flies into its corner, where the entry stays.
                Fixture.FramesUntil(() => entry);
                Assert.True(entry);
                // One more frame lets the start effect's removal take hold before its absence is
                // checked.
                Fixture.Frames(1);
                Assert.Null(UnityEngine.Object.FindObjectOfType<AchievementStart>());

                // A pop-up closed by its button frees its slot for the next unlock while the other
                // stays: b in 1, c in 2, 1 closed, d in 1, 2 closed, e in 2.
                AchievementUnlock view = UnityEngine.Object.FindObjectOfType<AchievementUnlock>();
                // Waiting for the first banner to hide on its own leaves both slots free when b
                // arrives.
                Fixture.FramesUntil(() => !view.unlock1.gameObject.activeSelf);
                // Unlocks are raised straight on the event bus, without the server, and carry an
                // empty icon.
                Action<string> unlocked = title => EventCenter.Trigger("show_achievement_unlock", new MsgAchievementUnlock { title = title, icon = "" });
                unlocked("b");
                unlocked("c");
                view.unlock1.OnBtnClose();
                unlocked("d");
                view.unlock2.OnBtnClose();
                unlocked("e");
                // The view wraps each title in 【】, so d sits in slot 1 and e in slot 2, as the
                // trace above gives.
                Assert.Equal(new[] { "【d】", "【e】" }, new[] { view.unlock1.desc.text, view.unlock2.desc.text });
                // The texts are filled as soon as the event fires, but the check that both slots
                // are shown waits one frame.
                Fixture.Frames(1);
                Assert.True(view.unlock1.gameObject.activeSelf && view.unlock2.gameObject.activeSelf);
            }
            finally
            {
                EventCenter.Ignore("show_achievement_btn", onEntry);
            }
        }

        [Fact]
        public void ListShowsCategoriesAndProgressAndClaimingAFinishedOneGivesItsGoldAndPoints()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LevelReached(servers);
            // The shots still flying land, catching nothing, before the balance is read.
            Func<int, bool> catches = Table.Catches;
            // No hit catches from here on, so gold and experience stop moving while the baseline
            // is taken.
            Table.Catches = multiple => false;
            try
            {
                // Player 1 must have no bullets left in flight, and the client's gold must match
                // the server's, before the balance is read.
                Fixture.FramesUntil(() => Game.bulletManager.GetFireLength(1) == 0 && HandlerPlayerProperty.inst.gold == user.Gold);
                long gold = user.Gold;
                // Setting the server state directly puts progress at 2 of 2 for the first detail
                // and 2 of 5 for the second.
                user.Exp = 100;
                user.Level = 2;

                // The unlock's link opens the list at its category.
                UnityEngine.Object.FindObjectOfType<AchievementUnlock>().unlock1.OnBtnLink();
                Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<AchievementMain>() != null);
                // Two extra frames give the window time to fill its category, sub and detail
                // lists.
                Fixture.Frames(2);
                AchievementMain window = UnityEngine.Object.FindObjectOfType<AchievementMain>();
                Assert.Equal(new[] { "捕鱼成长", "每日签到" }, Rows(window.mainScrollView.transform).Select(r => r.GetComponent<AchievementMainItem>().textName.text));
                Assert.Equal(new[] { "等级", "财富" }, Rows(window.subView.transform).Select(r => r.GetComponent<AchievementSubItem>().textName.text));
                Transform[] details = Rows(window.detailList);
                Assert.Equal(new[] { "达到2级（2/2）", "达到5级（2/5）" }, details.Select(r => r.Find("title").GetComponent<Text>().text));
                // A finished detail shows its claim button. The unfinished one shows its
                // in-progress marker and no button.
                Assert.True(details[0].Find("btn_get").gameObject.activeSelf);
                Assert.True(details[1].Find("doing").gameObject.activeSelf);
                Assert.False(details[1].Find("btn_get").gameObject.activeSelf);

                // The button's onClick is invoked directly, in place of a pointer click.
                details[0].Find("btn_get").GetComponent<Button>().onClick.Invoke();
                // The list is rebuilt after the reply, so the wait needs both rows back and the
                // first one marked done.
                Fixture.FramesUntil(() => Rows(window.detailList).Length == 2 && Rows(window.detailList)[0].Find("done").gameObject.activeSelf);
                Assert.False(Rows(window.detailList)[0].Find("btn_get").gameObject.activeSelf);
                // Claiming adds 1000 gold and 10 points. The reward pop-up shows the same 1000.
                Assert.Equal(gold + 1000, user.Gold);
                Assert.Equal(10, user.AchievementPoints);
                Assert.Equal("1000", UI.popup.Find("reward_1/item0/count").GetComponent<Text>().text);

                // Another category brings its own sub-list; the rules open from the window.
                Rows(window.mainScrollView.transform)[1].GetComponent<AchievementMainItem>().OnClickItem();
                // The wait is on the client's selected category, which changes only when the reply
                // has been handled.
                Fixture.FramesUntil(() => Achievement.inst.main_id == 2);
                Fixture.Frames(2);
                Assert.Equal(new[] { "累计签到" }, Rows(window.subView.transform).Select(r => r.GetComponent<AchievementSubItem>().textName.text));
                Assert.Equal("签到1天（0/1）", Rows(window.detailList)[0].Find("title").GetComponent<Text>().text);
                // The rules pop-up is looked up at once, with no frame in between.
                window.OnBtnRules();
                Assert.NotNull(UI.popup.Find("achievement_rules").GetComponent<AchievementRules>());
            }
            finally
            {
                Table.Catches = catches;
            }
        }

        [Fact]
        public void NoticesJumpOpensTheListFromTheLobby()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            LobbyTests.Returning(2101, 10000, true);
            // Menu button 2 opens the notice pop-up that the next line looks up.
            UnityEngine.Object.FindObjectOfType<LobbyMenu>().OnClickButton(2);
            // The jump key is passed to the notice item's JumpTo exactly as given.
            UI.popup.Find("notice").GetComponentInChildren<NoticeItemClick>().JumpTo("toChengjiu");
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<AchievementMain>() != null);
            Fixture.Frames(2);

            // The jump closes the notice pop-up as it opens the list.
            Assert.Null(UI.popup.Find("notice"));
            AchievementMain window = UnityEngine.Object.FindObjectOfType<AchievementMain>();
            Assert.Equal(new[] { "捕鱼成长", "每日签到" }, Rows(window.mainScrollView.transform).Select(r => r.GetComponent<AchievementMainItem>().textName.text));
        }

        [Fact]
        public void AnAchievementIsToldOnceAndClaimedOnceWhenReached()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LevelReached(servers);
            // The counters are attached after LevelReached, so the first unlock is not counted and
            // told must stay 0.
            int told = 0;
            Action<object[]> onUnlock = args => told++;
            EventCenter.Listen("show_achievement_unlock", onUnlock);
            int claimed = 0;
            Action<object[]> onReward = args => claimed++;
            EventCenter.Listen("get_achievement_reward", onReward);
            Func<int, bool> catches = Table.Catches;
            try
            {
                // More catches at the same level tell nothing again.
                Table.Catches = multiple => user.Exp < 150;
                Input.SetMouse(true, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
                Fixture.FramesUntil(() => user.Exp >= 150);
                // Only the release matters here, so the position is not used.
                Input.SetMouse(false, Vector3.zero);

                // Claimed once; not again, and not one still in progress.
                NetSender.SendFishMsg("game", "get_achievement_reward", "main_id", 1, "sub_id", 101, "achievement_id", 10101);
                NetSender.SendFishMsg("game", "get_achievement_reward", "main_id", 1, "sub_id", 101, "achievement_id", 10101);
                NetSender.SendFishMsg("game", "get_achievement_reward", "main_id", 1, "sub_id", 101, "achievement_id", 10102);
                // The info request uses the distinct id 7. Waiting for it to show up gives the
                // claim replies sent before it time to be handled before the counts are read.
                NetSender.SendGetAchievementInfo(1, 101, 7);
                Fixture.FramesUntil(() => Achievement.inst.achievement_id == 7);
                Assert.Equal(0, told);
                Assert.Equal(1, claimed);
                Assert.Equal(10, user.AchievementPoints);
                Assert.Equal(new[] { 10101 }, user.AchievementsClaimed);
                // The two details of sub 101 read state 2 for the claimed one and 0 for the one in
                // progress.
                Assert.Equal(new[] { 2, 0 }, Achievement.inst.achieveDetailsDict[101].Select(d => d.state));
            }
            finally
            {
                Table.Catches = catches;
                EventCenter.Ignore("show_achievement_unlock", onUnlock);
                EventCenter.Ignore("get_achievement_reward", onReward);
            }
        }
    }
}
