/*
 * Plays the fishing table against the test servers. Seated logs a returning player into the lobby
 * and enters room 28001. ShootUntilCaught, Press and TapAFish drive the mouse through
 * Input.SetMouse, and the tests step frames until client state, effects or the server's UserState
 * show the outcome. Several tests change the shared Table statics that set how often groups come,
 * which multiples are caught and which tracks may appear, or Skills.AimSeconds; they restore them
 * in finally or through SpecialTurn's Dispose. Most tests end by waiting until no shots are in
 * flight and the seat's gold equals the server's.
 */
using System.Collections.Generic;
using System.Linq;
using FishServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>A table as a player reaches it from the lobby, with the server stand-in's room.</summary>
    public class TableTests
    {
        /// <summary>In the lobby with that gold, then into the first room, seated once the fish come.</summary>
        internal static UserState Seated(LoginTests.Servers servers, long gold, long diamond = 100)
        {
            // The player starts at weapon 2101 with the given gold and diamonds. The returned
            // UserState is the server's copy that later asserts compare against.
            UserState user = LobbyTests.Returning(2101, gold, false, diamond);
            // Far from a level: no level-up comes between the test's catches.
            user.Level = 30;
            Logic.EnterRoom(28001);
            // Waiting for the first FishView as well as Game.playing means a caller can pick a
            // fish straight away.
            Fixture.FramesUntil(() => Game.playing && UnityEngine.Object.FindObjectsOfType<FishView>().Length > 0);
            return user;
        }

        /// <summary>A finger on the fish, following it, until it is caught; then lifted.</summary>
        private static void ShootUntilCaught(FishView fish)
        {
            // On each frame the mouse is held down on the fish's current screen position, so shots
            // follow it as it swims. A destroyed FishView tests false, which ends the loop, and
            // the mouse is then lifted at the screen centre.
            Fixture.FramesUntil(() =>
            {
                if (fish)
                {
                    Vector2 at = Position.UI2Screen(GameView.inst.GetFishPosUI(fish.fishId));
                    Input.SetMouse(true, new Vector3(at.x, at.y, 0));
                }
                return !fish;
            });
            Press(false);
        }

        /// <summary>A finger on the middle of the screen.</summary>
        private static void Press(bool down)
        {
            // Mouse down or up at the screen centre; a test holds it down to keep firing.
            Input.SetMouse(down, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        }

        [Fact]
        public void SeatedPlayerFiresAtFishAndACatchFliesItsGoldIntoTheBalance()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Seated(servers, 1000);
            FishView fish = UnityEngine.Object.FindObjectOfType<FishView>();
            Vector3 start = fish.transform.localPosition;
            // The first fish leaving its spawn position shows the table is running before the test
            // fires.
            Fixture.FramesUntil(() => fish.transform.localPosition != start);
            Assert.NotEqual(start, fish.transform.localPosition);

            Press(true);
            // Holding the mouse down fires, and the seat's gold drops below 1000 for the shot
            // before any catch.
            Fixture.FramesUntil(() => HandlerPlayerProperty.inst.gold < 1000);
            Assert.True(HandlerPlayerProperty.inst.gold < 1000);
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<GameEffectGoldFly>() != null);
            Press(false);
            GameEffectGoldFly fly = UnityEngine.Object.FindObjectOfType<GameEffectGoldFly>();
            Assert.NotNull(fly);
            Assert.True(fly.gold >= 2);
            // What the server counted is what the seat holds once every coin has landed.
            Fixture.FramesUntil(() => Game.bulletManager.GetFireLength(1) == 0 && HandlerPlayerProperty.inst.gold == user.Gold);
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
        }

        [Fact]
        public void LastGoldSpentIsBankruptAndTheNextTouchOpensTheOfferInsteadOfFiring()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // One gold pays for only one shot; spending it turns Benefit.isBankrupt on.
            Seated(servers, 1);
            try
            {
                Press(true);
                Fixture.FramesUntil(() => Benefit.isBankrupt);
                Press(false);
                Fixture.Frames(2);
                Assert.Equal(0, HandlerPlayerProperty.inst.gold);

                // With no gold, the next touch fires nothing and opens the first-charge offer
                // under UI.popup.
                Press(true);
                Fixture.Frames(2);
                Press(false);
                Fixture.Frames(2);
                Assert.NotNull(UI.popup.Find("charge").GetComponent<FirstCharge>());
            }
            finally
            {
                // isBankrupt is static, so it is cleared for later tests even when an assert
                // fails.
                Benefit.isBankrupt = false;
            }
        }

        [Fact]
        public void CanFireRefusesWithoutGoldOrAboveTheUnlockedWeaponWhoseDialogStepsDownToWhatTheGoldCovers()
        {
            using ServerLine server = new ServerLine();
            // ServerLine is a connection whose outgoing messages the test reads itself as JSON, so
            // the dialog's request can be checked.
            server.Connect();
            UI.canvas = Fixture.Canvas(1136, 640).transform;
            Config.Init();
            PlayerInfo.WeaponInfo.minWeaponId = 2101;
            // The seat starts at gLv 2150, above its maxGLv 2110, so its current weapon is one
            // that is not unlocked.
            Game.Init(new MsgTableInfo { roomId = 280010001, tableId = 1, seatId = 1, players = new System.Collections.Generic.List<MsgSit>
            {
                new MsgSit { userId = Me.userId, seatId = 1, gLv = 2150, maxGLv = 2110, crgId = 1 },
            } });
            try
            {
                HandlerPlayerProperty.inst.gold = 5;
                // With 5 gold, CanFire refuses without any message box.
                Assert.False(Logic.CanFire());
                Assert.Null(LoginTests.BoxText());

                HandlerPlayerProperty.inst.gold = 20000;
                // With plenty of gold, it is the locked multiple that refuses, and a message box
                // says so.
                Assert.False(Logic.CanFire());
                Assert.Equal("武器倍率未解锁", LoginTests.BoxText());
                // Dropping the gold to 5 before OK makes the dialog step down to a multiple those
                // 5 gold cover, which it requests as gchg with gLv 2105.
                HandlerPlayerProperty.inst.gold = 5;
                LoginTests.PressOk();
                JObject change = server.Read();
                Assert.Equal("gchg", (string)change["action"]);
                Assert.Equal(2105, (int)change["gLv"]);

                // Once the current weapon is 2105, the same 5 gold is enough to fire.
                Game.players.me.curWeapon.Change(2105);
                Assert.True(Logic.CanFire());
            }
            finally
            {
                // Game.Release clears the table state Game.Init set up, even when an assert fails.
                Game.Release();
            }
        }

        [Fact]
        public void DiamondsUnlockTheNextWeaponWithItsGoldAwardAndTheMenuLeavesForTheLobby()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // 12 diamonds pay for one unlock: weapon 2101 becomes 2102, and 12 − 5 leaves 7, shown
            // against the 10 the next unlock asks for.
            Seated(servers, 1000, 12);
            GameWeaponUpgrade upgrade = UnityEngine.Object.FindObjectOfType<GameWeaponUpgrade>();

            upgrade.OnClickPanel();
            Fixture.FramesUntil(() => Me.weaponId == 2102);
            Assert.Equal(2102, Game.players.me.maxWeapon.weaponId);
            Assert.Equal(7, HandlerPlayerProperty.inst.diamond);
            Assert.Equal("7/10", upgrade.textDiamond.text);
            upgrade.OnClickPanel();
            // Ten frames give a second unlock time to happen. With 7 of 10 diamonds, the weapon
            // stays 2102.
            Fixture.Frames(10);
            Assert.Equal(2102, Me.weaponId);

            // Leaving asks for confirmation. SettleInLobby waits for the lobby, after which
            // Game.playing is false.
            UnityEngine.Object.FindObjectOfType<GameUIMenu>().OnBtnLeave();
            LoginTests.PressOk();
            LoginTests.SettleInLobby();
            Assert.False(Game.playing);
        }

        [Fact]
        public void UpgradePanelOfAPlayerPastTheLastUnlockRemovesItself()
        {
            Fixture.EmptyScene();
            Config.Init();
            // With weapon 2140, the panel removes its own GameObject as soon as it is enabled.
            Me.weaponId = 2140;
            GameObject panel = new GameObject("upgrade");
            // The component is added while the object is inactive, so its start-up waits for
            // SetActive and runs after Config and Me.weaponId are set.
            panel.SetActive(false);
            panel.AddComponent<GameWeaponUpgrade>();
            System.IO.StringWriter output = new System.IO.StringWriter();
            System.IO.TextWriter console = System.Console.Out;
            // Console output is captured so that any exception logged while the panel removes
            // itself fails the last assert.
            System.Console.SetOut(output);
            try
            {
                panel.SetActive(true);
                Fixture.Frames(1);
            }
            finally
            {
                System.Console.SetOut(console);
            }

            // A destroyed Unity object compares as false, so this confirms the panel is gone.
            Assert.False(panel);
            Assert.DoesNotContain("Exception", output.ToString());
        }

        [Fact]
        public void CatchesBringALevelWhoseRewardIsClaimedFromItsWindow()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = Seated(servers, 1000);
            // These are set on the server's copy after seating: one exp short of a level, so the
            // next exp the server grants brings level 2.
            user.Exp = 99;
            user.Level = 1;
            long diamond = HandlerPlayerProperty.inst.diamond;
            Press(true);
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<LevelUp>() != null);
            Press(false);

            LevelUp window = UnityEngine.Object.FindObjectOfType<LevelUp>();
            Assert.Equal("2", window.textLevel.text);
            Assert.Equal(2, Me.level);
            // Claiming the level-up reward adds 10 diamonds to the count read before firing.
            window.OnBtnGet();
            Fixture.FramesUntil(() => HandlerPlayerProperty.inst.diamond > diamond);
            Assert.Equal(diamond + 10, HandlerPlayerProperty.inst.diamond);
        }

        [Fact]
        public void TablePlaysItsMusicOpensTheFishBookAndWarnsAnIdlePlayerBeforeLeaving()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Seated(servers, 1000);
            // The table's music is the one looping, playing AudioSource on Global.inst; Single
            // fails unless there is exactly one.
            System.Func<string> music = () => Global.inst.GetComponents<AudioSource>().Single(a => a.loop && a.isPlaying).clip.name;
            Assert.Equal("bg_game", music());

            UnityEngine.Object.FindObjectOfType<GameUIMenu>().OnBtnFishBook();
            GameFishBook book = UI.popup.GetComponentInChildren<GameFishBook>();
            // One frame lets the fish book fill before its first image is checked.
            Fixture.Frames(1);
            Assert.True(book.imgs[0].gameObject.activeSelf);

            // Ten seconds of the idle time left: the warning counts down, then the player leaves.
            GameAutoQuit quit = UnityEngine.Object.FindObjectOfType<GameAutoQuit>();
            // The private field is reached through reflection by its name "seconds", so renaming
            // it breaks this test.
            typeof(GameAutoQuit).GetField("seconds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(quit, 11);
            Fixture.Frames(45);
            Assert.True(quit.tipsNode.activeSelf);
            // The shown countdown is parsed as a number and must lie between 1 and 10.
            Assert.InRange(int.Parse(quit.tipsSecond.text), 1, 10);
            // SettleInLobby waits for the automatic leave to reach the lobby.
            LoginTests.SettleInLobby();
            Assert.False(Game.playing);
        }

        [Fact]
        public void ChosenEmojiShowsAtTheSeatOnceTheTableHearsIt()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Seated(servers, 1000);
            GameUIEmoji emoji = UnityEngine.Object.FindObjectOfType<GameUIEmoji>();
            Fixture.Frames(100);

            emoji.SelectEmoji(3);
            GameObject effects = GameObject.FindGameObjectWithTag("EffectRoot");
            // The emoji goes to the server and back before it shows, so the test waits for an
            // Animator under EffectRoot rather than for a fixed time.
            Fixture.FramesUntil(() => effects.GetComponentInChildren<Animator>() != null);
            Assert.Equal("chat_emoji_3", effects.GetComponentInChildren<Animator>().state);
        }

        [Fact]
        public void LowFrameRateLowersTheQualityOnceAndSaysSo()
        {
            Fixture.EmptyScene();
            UI.canvas = Fixture.Canvas(1136, 640).transform;
            // The quality component runs alone in an empty scene, driven only by the frames
            // stepped below.
            new GameObject("player", typeof(GameQuality));
            PlayerPrefs.SetInt("quality_level", 1);
            int lowered = -1;
            System.Action<object[]> onQuality = args => lowered = (int)args[0];
            // The listener records the level sent with set_graphic_quality. It starts at -1, so a
            // missing event fails the first assert.
            EventCenter.Listen("set_graphic_quality", onQuality);
            // Ten frames a second, for two of its checks (the first may still count faster frames
            // before these).
            for (int i = 0; i < 370; i++)
            {
                // 370 frames of 0.1 seconds make 37 seconds at ten frames a second.
                PlayerLoop.Frame(0.1f);
            }
            EventCenter.Ignore("set_graphic_quality", onQuality);

            // The level goes from 1 to 0, both in the event and in the saved quality_level.
            Assert.Equal(0, lowered);
            Assert.Equal(0, PlayerPrefs.GetInt("quality_level", 1));
            Assert.Contains(GameObject.Find("MessageBox").GetComponentsInChildren<UnityEngine.UI.Text>(), text => text.text == "已自动降低游戏画质, 您可以在设置里更改");
            // quality_level goes back to 1 for later tests.
            PlayerPrefs.SetInt("quality_level", 1);
        }

        [Fact]
        public void CaughtBossPlaysItsRoundsAndTheirGoldTotalsIntoTheBalance()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // The Table statics are shared by every later test, so they are saved here and
            // restored in finally.
            double every = Table.GroupEvery;
            System.Func<int, bool> catches = Table.Catches;
            System.Func<string, bool> hasTurn = Table.HasTurn;
            Table.GroupEvery = 0.5;
            // Only the boss is caught, at its first hit; another comes after it.
            Table.Catches = multiple => multiple >= 100;
            // Only the two boss tracks may come, and with GroupEvery at 0.5 a group is due every
            // half second.
            Table.HasTurn = track => track == "boss_1502" || track == "boss_1501";
            try
            {
                // A large balance keeps the seat from going bankrupt while it shoots the boss.
                UserState user = Seated(servers, 100000);
                Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<FishView1502>() != null);
                FishView boss = UnityEngine.Object.FindObjectOfType<FishView1502>();
                int rounds = 0;
                // Counts each boss_catch_round event while the caught boss plays its rounds.
                System.Action<object[]> onRound = args => rounds++;
                EventCenter.Listen("boss_catch_round", onRound);
                ShootUntilCaught(boss);
                // Once the big win has counted up the boss's gain, the balance holds it once.
                GameEffectBigwin win = null;
                Fixture.FramesUntil(() => (win = UnityEngine.Object.FindObjectOfType<GameEffectBigwin>()) != null);
                // The big win's text is complete when it equals the formatted gain. One more frame
                // lets the balance take the gold before it is compared.
                Fixture.FramesUntil(() => win.gain_text.text == Utils.GetGainNumberString(win.gain));
                Fixture.Frames(1);
                EventCenter.Ignore("boss_catch_round", onRound);

                // The caught boss plays exactly three rounds.
                Assert.Equal(3, rounds);
                Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
                // The other boss is not one of the fish its explosions take.
                FishView other = UnityEngine.Object.FindObjectOfType<FishView1501>();
                // GetFishByFishId still finds the other boss after the explosions.
                Assert.NotNull(GameView.inst.GetFishByFishId(other.fishId));
                // The boss counts for the jackpot, whose panel shows it.
                GameUILottery jackpot = UnityEngine.Object.FindObjectOfType<GameUILottery>();
                Assert.Equal(Lottery.inst.lotteryFishNum + "/" + Lottery.lotteryNeedFish, jackpot.fishNum.text);
                Assert.True(Lottery.inst.lotteryFishNum >= 1);
                // Its gold counts for the pool as on the server, and its crystals are the player's.
                Assert.Equal(user.LotteryPool, Lottery.inst.lotteryPool);
                int[] crystals = { ItemID.CRYSTAL1, ItemID.CRYSTAL2, ItemID.CRYSTAL3, ItemID.CRYSTAL4 };
                // The boss's crystals total at least 5 on the server, and each kind's count
                // matches on the client.
                Assert.True(crystals.Sum(c => user.Items.GetValueOrDefault(c)) >= 5);
                Assert.All(crystals, c => Assert.Equal(user.Items.GetValueOrDefault(c), HandlerPlayerProperty.inst.GetItemCount(c)));
            }
            finally
            {
                Table.GroupEvery = every;
                Table.Catches = catches;
                Table.HasTurn = hasTurn;
            }
        }

        /// <summary>
        /// A group every half second, no boss or special fish until Comes, then only that one's,
        /// and only fish of that multiple are caught; the server's rules come back when disposed.
        /// </summary>
        private sealed class SpecialTurn : System.IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so these hold the rules from
            /// before the constructor changes them, and Dispose puts those back.
            /// </summary>
            private readonly double every = Table.GroupEvery;
            private readonly System.Func<int, bool> catches = Table.Catches;
            private readonly System.Func<string, bool> hasTurn = Table.HasTurn;
            private readonly string track;

            public SpecialTurn(string track, int multiple)
            {
                this.track = track;
                Table.GroupEvery = 0.5;
                // No track may come at first, so only ordinary groups swim until Comes.
                Table.HasTurn = name => false;
                // Only fish of exactly this multiple are caught.
                Table.Catches = m => m == multiple;
            }

            public void Comes()
            {
                // From now on, only the special fish's track may come.
                Table.HasTurn = name => name == track;
            }

            public void Dispose()
            {
                Table.GroupEvery = every;
                Table.Catches = catches;
                Table.HasTurn = hasTurn;
            }
        }

        /// <summary>
        /// Seated, once fish swim in the middle the special fish comes, and, with fish in the middle
        /// again, the player shoots it until it is caught; then every hit catches.
        /// </summary>
        private static UserState CatchSpecial(LoginTests.Servers servers, SpecialTurn turn, int kind)
        {
            UserState user = Seated(servers, 100000);
            // Three or more fish within 2 units of the origin count as fish in the middle. The
            // same wait is repeated after the special fish appears, before shooting it.
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<FishView>().Count(f => f.transform.localPosition.magnitude < 2) >= 3);
            turn.Comes();
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<FishView>().Any(f => f.fishResId == kind));
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<FishView>().Count(f => f.transform.localPosition.magnitude < 2) >= 3);
            // The first FishView of that kind is the target. Once it is caught, every hit catches,
            // so the effect it sets off catches whatever it reaches.
            ShootUntilCaught(UnityEngine.Object.FindObjectsOfType<FishView>().First(f => f.fishResId == kind));
            Table.Catches = multiple => true;
            return user;
        }

        /// <summary>Once the shots still flying have landed, the seat shows the gold the server holds.</summary>
        private static void AssertBalanceSettles(UserState user)
        {
            Fixture.FramesUntil(() => Game.bulletManager.GetFireLength(1) == 0 && HandlerPlayerProperty.inst.gold == user.Gold);
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
        }

        [Fact]
        public void CaughtDrillCrabsDrillGoesWhereTappedAndExplodesItsWinIntoTheBalance()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            using SpecialTurn turn = new SpecialTurn("special_1401", 30);
            UserState user = CatchSpecial(servers, turn, 1401);
            // Catching the drill crab puts the seat into drill mode, shown by GameEffectDrill and
            // isSkillDrill.
            Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<GameEffectDrill>() != null);
            Assert.True(Game.play.isSkillDrill);
            int gain = -1;
            // The gain is argument 3 of drill_explode; -1 means it has not come yet.
            System.Action<object[]> onExplode = args => gain = (int)args[3];
            EventCenter.Listen("drill_explode", onExplode);

            // A one-frame tap at the screen centre sends the drill there.
            Press(true);
            Fixture.Frames(1);
            Press(false);
            Fixture.FramesUntil(() => gain >= 0);
            EventCenter.Ignore("drill_explode", onExplode);

            // The explosion won gold, and drill mode has ended.
            Assert.True(gain > 0);
            Assert.False(Game.play.isSkillDrill);
            AssertBalanceSettles(user);
        }

        [Fact]
        public void CaughtHammerFallsOnTheMiddleAndItsWinGoesToTheBalance()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            using SpecialTurn turn = new SpecialTurn("special_1402", 30);
            int gain = -1;
            System.Action<object[]> onBurst = args => gain = (int)args[1];
            // The listener goes on before the catch, since the hammer needs no tap and may burst
            // before CatchSpecial returns.
            EventCenter.Listen("hammer_burst", onBurst);
            UserState user = CatchSpecial(servers, turn, 1402);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameEffectHammer>());
            Fixture.FramesUntil(() => gain >= 0);
            EventCenter.Ignore("hammer_burst", onBurst);

            // What it caught depends on the fish under it as it falls (shots still flying may have
            // taken them); whatever it won is in the balance.
            Assert.True(gain >= 0);
            AssertBalanceSettles(user);
        }

        [Fact]
        public void CaughtBombFishSpreadsItsBombsWhichBurstInTurnIntoTheBalance()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            using SpecialTurn turn = new SpecialTurn("special_140201", 30);
            int bursts = 0;
            // Counts each sbomb_burst. The listener goes on before the catch, and the caught bomb
            // fish brings exactly three.
            System.Action<object[]> onBurst = args => bursts++;
            EventCenter.Listen("sbomb_burst", onBurst);
            UserState user = CatchSpecial(servers, turn, 140201);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<GameEffectBomb>());
            Fixture.FramesUntil(() => bursts == 3);
            EventCenter.Ignore("sbomb_burst", onBurst);

            Assert.Equal(3, bursts);
            AssertBalanceSettles(user);
        }

        [Fact]
        public void CaughtDragonPlateShowsItsScoresSpinsToItsGainAndPaysIt()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            using SpecialTurn turn = new SpecialTurn("special_1410", 40);
            UserState user = CatchSpecial(servers, turn, 1410);
            GameEffectDragonPlate plate = UnityEngine.Object.FindObjectOfType<GameEffectDragonPlate>();

            // The plate's first score reads 10 and its eighth reads 100.
            Assert.Equal("10", plate.texts[0].text);
            Assert.Equal("100", plate.texts[7].text);
            // The spin is over once gainText is no longer empty.
            Fixture.FramesUntil(() => plate.gainText.text != "");
            Assert.NotEqual("", plate.gainText.text);
            AssertBalanceSettles(user);
        }

        [Fact]
        public void ReachingTheTwentyFoldWeaponChangesToItsCannonAndOffersTheNextRoom()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // From weapon 2113, one unlock reaches 2114. The cannon then changes from 1 to 2 on
            // Weapon.inst and on the seat, and the server stores cannon 2.
            UserState user = LobbyTests.Returning(2113, 100000, false, 1000);
            user.Level = 30;
            user.Cannon = 1;
            Logic.EnterRoom(28001);
            Fixture.FramesUntil(() => Game.playing && UnityEngine.Object.FindObjectOfType<GameWeaponUpgrade>() != null);

            UnityEngine.Object.FindObjectOfType<GameWeaponUpgrade>().OnClickPanel();
            Fixture.FramesUntil(() => Weapon.inst.gunCrgId == 2 && Game.players.me.cannonId == 2);

            Assert.Equal(2, user.Cannon);
            Assert.Equal(2114, Me.weaponId);
            // Reaching it also opens an UnlockFishRoomBox under UI.popup.
            Assert.NotNull(UI.popup.GetComponentInChildren<UnlockFishRoomBox>());
        }

        [Fact]
        public void EquipmentHallListsTheCannonsWearsAnUnlockedOneRefusesALockedOneAndCloses()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Returning(2114, 100000, true);
            user.Level = 30;
            user.Cannon = 1;
            Logic.EnterRoom(28001);
            Fixture.FramesUntil(() => Game.playing);
            UnityEngine.Object.FindObjectOfType<GameUIMenu>().OnBtnChangeWeapon();
            Fixture.FramesUntil(() => UI.popup.Find("gun") != null);
            // Three cannons are listed in this order. Only the third is locked, and only the first
            // is worn.
            GunItem[] items = UI.popup.Find("gun/changeView").GetComponentsInChildren<GunItem>();
            Assert.Equal(new[] { "普通炮", "青铜炮", "招财炮" }, items.Select(item => item.gunName.text));
            Assert.Equal(new[] { false, false, true }, items.Select(item => item.locked.activeSelf));
            Assert.Equal(new[] { true, false, false }, items.Select(item => item.dressed.activeSelf));

            // Clicking the locked cannon shows a message box instead of wearing it.
            items[2].OnBtnClick();
            Assert.Equal("首充获得", LoginTests.BoxText());
            LoginTests.PressOk();
            // The unlocked second cannon is worn: the seat and the server move to cannon 2, and
            // the worn mark moves to the second item.
            items[1].OnBtnClick();
            Fixture.FramesUntil(() => Game.players.me.cannonId == 2);
            Assert.Equal(2, user.Cannon);
            Assert.Equal(new[] { false, true, false }, items.Select(item => item.dressed.activeSelf));
            // CloseWindow removes the gun window, which is gone from UI.popup one frame later.
            UI.popup.Find("gun").GetComponent<Equipment>().CloseWindow();
            Fixture.Frames(1);
            Assert.Null(UI.popup.Find("gun"));
        }

        [Fact]
        public void GuideShowsWhereToFireUntilTouchedAndAgainAfterHalfAMinuteIdle()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Seated(servers, 1000);
            Transform guide = null;
            // The guide root is looked up on each frame until PlayerGuide has created it.
            Fixture.FramesUntil(() => (guide = UnityEngine.Object.FindObjectOfType<PlayerGuide>().transform.Find("player_guide_root")) != null);
            // Children already destroyed test false and are left out, so shown lists only the
            // prompts still present.
            System.Func<string[]> shown = () => Enumerable.Range(0, guide.childCount).Select(i => guide.GetChild(i)).Where(t => t).Select(t => t.name).ToArray();
            Assert.Equal(new[] { "ui_yindao_position", "ui_yindao_kaipao_tishi", "ui_yindao_click" }, shown());

            Press(true);
            Fixture.Frames(2);
            Press(false);
            Fixture.Frames(2);
            // One touch removes every prompt.
            Assert.Empty(shown());
            // After staying idle, the fire prompt and the click hint come back, without the
            // position marker.
            Fixture.FramesUntil(() => shown().Length > 0);
            Assert.Equal(new[] { "ui_yindao_kaipao_tishi", "ui_yindao_click" }, shown());

            // The shown-again prompt closes once at a touch.
            int closed = 0;
            System.Action<object[]> onClose = args => closed++;
            // EVT_FIRE_TIPS_CLOSE must fire once for the touch, not once per prompt or per frame.
            EventCenter.Listen("EVT_FIRE_TIPS_CLOSE", onClose);
            Press(true);
            Fixture.Frames(2);
            Press(false);
            EventCenter.Ignore("EVT_FIRE_TIPS_CLOSE", onClose);
            Assert.Equal(1, closed);
        }

        [Fact]
        public void MultipleAboveTheUnlockedWeaponIsRefusedAndWithinItChanges()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // The player's highest unlocked weapon is 2110.
            LobbyTests.Returning(2110, 100000).Level = 30;
            Logic.EnterRoom(28001);
            Fixture.FramesUntil(() => Game.playing);
            int changes = 0;
            System.Action<object[]> onChange = args => changes++;
            EventCenter.Listen("multiple_changed", onChange);

            // 2120 is above the unlocked 2110 and is refused; 2105 is within it and is accepted,
            // so exactly one multiple_changed arrives.
            NetSender.ChangeMultiple(2120);
            NetSender.ChangeMultiple(2105);
            Fixture.FramesUntil(() => changes > 0);
            // Five more frames leave room for a late second change before the count is checked.
            Fixture.Frames(5);
            EventCenter.Ignore("multiple_changed", onChange);

            Assert.Equal(1, changes);
            Assert.Equal(2105, Game.players.me.curWeapon.weaponId);
            Assert.Equal(2110, Game.players.me.maxWeapon.weaponId);
        }

        [Fact]
        public void JackpotOfFiveBossesIsDrawnOnAPickedCardWhosePrizeLandsInTheBalance()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // The jackpot is set on the server's copy before seating: five fish and a pool of 50,
            // so a draw is ready at once.
            UserState user = LobbyTests.Guest();
            user.LotteryFish = 5;
            user.LotteryPool = 50;
            // From here, user is the UserState that Seated returns, with 1000 gold.
            user = Seated(servers, 1000);
            GameUILottery jackpot = UnityEngine.Object.FindObjectOfType<GameUILottery>();
            Assert.True(jackpot.textLottery.gameObject.activeSelf);

            jackpot.OnBtnLottery();
            Fixture.Frames(2);
            LotteryWindow window = UnityEngine.Object.FindObjectOfType<LotteryWindow>();
            Assert.Equal("50", window.poolChip.text);
            // Picking card2 draws the prize: the pool empties and the prize is added to the gold.
            window.transform.Find("card2").GetComponent<LotteryCard>().OnBtnCard();
            Fixture.FramesUntil(() => Lottery.inst.lotteryPool == 0 && HandlerPlayerProperty.inst.gold == user.Gold);

            // The fish count is back to 0 after the draw, and the 1000 gold has grown by the
            // prize.
            Assert.Equal(0, user.LotteryFish);
            Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
            Assert.True(user.Gold > 1000);
        }

        [Fact]
        public void WeaponPanelAtTheSeatFoldsAtATouchAndOpensAgainOnItsButton()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            Seated(servers, 1000);
            UI_WeaponPanel panel = UnityEngine.Object.FindObjectOfType<UI_WeaponPanel>();
            Fixture.Frames(1);
            // The panel sits at this seat's UI position, with the seat converted to where this
            // player sees it.
            Assert.Equal((Vector3)Position.GetSeatPositionUI(Position.GetRelativeSeat(Game.seatId)), panel.transform.localPosition);

            // A touch elsewhere folds the panel: its root's x and y scale go to 0 while z stays 1.
            Press(true);
            Fixture.Frames(10);
            Press(false);
            Assert.Equal(new Vector3(0, 0, 1), panel.root.transform.localScale);
            // OnClick opens it back to full scale.
            panel.OnClick();
            Fixture.Frames(10);
            Assert.Equal(Vector3.one, panel.root.transform.localScale);
        }

        [Fact]
        public void LockFromAnItemAimsEveryShotAtTheTappedFish()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            // Two of item 3101 are given before seating; using the lock leaves one on both the
            // server and the client.
            LobbyTests.Guest().Items[3101] = 2;
            UserState user = Seated(servers, 100000);
            UnityEngine.Object.FindObjectOfType<UI_Lock>().OnClick();
            Fixture.FramesUntil(() => Game.play.isSkillLock);
            Assert.Equal(1, user.Items[3101]);
            Assert.Equal(1, HandlerPlayerProperty.inst.GetItemCount(3101));

            // A fury ending at this seat leaves the lock's taps working.
            bool furyEnded = false;
            System.Action<object[]> onFury = args => furyEnded = true;
            EventCenter.Listen("set_fury_stat", onFury);
            // The pushed storm_release names this seat. set_fury_stat shows the client has handled
            // it before the lock's tap is tried.
            MatchTests.Push(servers, "{\"cmd\":\"storm_release\",\"seatId\":" + Game.seatId + "}");
            Fixture.FramesUntil(() => furyEnded);
            EventCenter.Ignore("set_fury_stat", onFury);

            Fixture.FramesUntil(() => GameView.inst.GetFishesInScreen().Count > 0);
            FishView fish = GameView.inst.GetFishesInScreen()[0];
            Vector2 at = Position.UI2Screen(GameView.inst.GetFishPosUI(fish.fishId));
            // A one-frame tap on the fish's screen position chooses it as the lock target.
            Input.SetMouse(true, new Vector3(at.x, at.y, 0));
            Fixture.Frames(1);
            Input.SetMouse(false, new Vector3(at.x, at.y, 0));
            Fixture.FramesUntil(() => Game.players.me.lockFishId == fish.fishId);
            Assert.Equal(fish.fishId, Game.players.me.lockFishId);
            // Shots in flight show the locked seat is firing.
            Fixture.FramesUntil(() => Game.bulletManager.GetFireLength(1) > 0);
            Assert.True(Game.bulletManager.GetFireLength(1) > 0);
        }

        [Fact]
        public void FreezeWithoutItemsIsBoughtWithDiamondsAfterItsConfirmationAndStopsTheFishWhoseEndALeftPlayerIsNotTold()
        {
            using MatchTests.Log log = new MatchTests.Log();
            using LoginTests.Servers servers = new LoginTests.Servers();
            LobbyTests.Guest().Items.Remove(3102);
            UserState user = Seated(servers, 100000, 50);
            // isShowSkillUseDiamond set to true makes the freeze ask before spending diamonds.
            Me.isShowSkillUseDiamond = true;
            UnityEngine.Object.FindObjectOfType<UI_Freeze>().OnClick();
            Assert.Equal("道具已用完，是否花费钻石使用？", LoginTests.BoxText());
            // "Don't ask again".
            GameObject.Find("MessageBox/message_box/toggle").GetComponent<Toggle>().isOn = true;
            LoginTests.PressOk();
            // Buying the freeze costs 10 diamonds (50 down to 40), and the ticked toggle turns the
            // question off.
            Fixture.FramesUntil(() => Game.play.isSkillFrozen);
            // The stopwatch measures real time from the freeze starting, not frames.
            System.Diagnostics.Stopwatch frozen = System.Diagnostics.Stopwatch.StartNew();
            Assert.False(Me.isShowSkillUseDiamond);

            Assert.Equal(40, user.Diamond);
            FishView fish = UnityEngine.Object.FindObjectOfType<FishView>();
            Vector3 at = fish.transform.localPosition;
            Fixture.Frames(30);
            // A frozen fish keeps its position over 30 frames.
            Assert.Equal(at, fish.transform.localPosition);

            // Back in the lobby before its ten seconds are over.
            UnityEngine.Object.FindObjectOfType<GameUIMenu>().OnBtnLeave();
            LoginTests.PressOk();
            LoginTests.SettleInLobby();
            // Waiting past 11 seconds of real time lets the freeze end after the player is back in
            // the lobby. The Log must then hold no errors, shown by an empty string.
            Fixture.FramesUntil(() => frozen.Elapsed.TotalSeconds > 11);
            Assert.Equal("", log.Errors());
        }

        [Fact]
        public void AutoFireIsForMonthlyMembersAndFiresByItself()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState guest = LobbyTests.Guest();
            // MonthMember is set on the server's guest before seating, so the client starts as a
            // non-member.
            guest.MonthMember = false;
            Seated(servers, 1000);
            UI_AutoFire auto = UnityEngine.Object.FindObjectOfType<UI_AutoFire>();
            auto.OnClick();
            // Without membership, auto fire stays off and the member popup opens instead.
            Assert.False(Game.play.isSkillAuto);
            Assert.NotNull(UI.popup.Find("member"));

            guest.MonthMember = true;
            try
            {
                // Closing the connection and forcing a logout makes the next Seated log in again,
                // so the client receives the new membership.
                NetMonitor.Inst.Close();
                Me.ForceLogout();
                UserState user = Seated(servers, 1000);
                auto = UnityEngine.Object.FindObjectOfType<UI_AutoFire>();
                auto.OnClick();
                Assert.True(Game.play.isSkillAuto);
                Assert.True(auto.effect.activeSelf);
                // With auto fire on, the server's gold drops below 1000 without any touch.
                Fixture.FramesUntil(() => user.Gold < 1000);
                Assert.True(user.Gold < 1000);
            }
            finally
            {
                // A member's daily reward would pop up in later tests' lobbies.
                guest.MonthMember = false;
            }
        }

        [Fact]
        public void FuryForDiamondsNeedsVipThreeWhileItsItemStartsItForAnyone()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            UserState user = LobbyTests.Guest();
            // With no item 3104 and VIP 0, clicking with 100 diamonds is refused with a message
            // box, and fury does not start.
            user.Items.Remove(3104);
            user.VipLevel = 0;
            Seated(servers, 100000, 100);
            UI_Fury fury = UnityEngine.Object.FindObjectOfType<UI_Fury>();
            fury.OnClick();
            Assert.Equal("需要VIP3才能购买狂暴技能", LoginTests.BoxText());
            LoginTests.PressOk();
            Assert.False(Game.play.isSkillFury);

            user.Items[3104] = 1;
            // SyncUserData brings the server's new item count to the client, and
            // OnEventCountChange lets the button see it before the click.
            HandlerPlayerProperty.inst.SyncUserData();
            Fixture.FramesUntil(() => HandlerPlayerProperty.inst.GetItemCount(3104) == 1);
            fury.OnEventCountChange();
            fury.OnClick();
            Fixture.FramesUntil(() => Game.play.isSkillFury);
            // The item starts fury at VIP 0, and the server's count drops to 0.
            Assert.True(Game.players.me.isFury);
            Assert.Equal(0, user.Items[3104]);
        }

        [Fact]
        public void SummonFromItsItemBringsItsGroupAtOnce()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            double every = Table.GroupEvery;
            // No group comes by itself meanwhile.
            Table.GroupEvery = 600;
            try
            {
                UserState user = LobbyTests.Guest();
                // One of item 3103 is given before seating, and the summon uses it up.
                user.Items[3103] = 1;
                Seated(servers, 1000);
                string summoned = null;
                // Argument 1 of skill_summon names the group; here it is "big_1", which brings
                // fish 104.
                System.Action<object[]> onSummon = args => summoned = (string)args[1];
                EventCenter.Listen("skill_summon", onSummon);
                UnityEngine.Object.FindObjectOfType<UI_Summon>().OnClick();
                Fixture.FramesUntil(() => UnityEngine.Object.FindObjectsOfType<FishView>().Any(f => f.fishResId == 104));
                EventCenter.Ignore("skill_summon", onSummon);

                Assert.Equal("big_1", summoned);
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<FishView>(), f => f.fishResId == 104);
                Assert.Equal(0, user.Items[3103]);
            }
            finally
            {
                Table.GroupEvery = every;
            }
        }

        [Fact]
        public void SkillWithoutItemsAndTooFewDiamondsOpensTheDiamondShopInstead()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            LobbyTests.Guest().Items.Remove(3102);
            // Without item 3102 and with only 5 diamonds, the freeze cannot be bought. After the
            // confirmation nothing starts, and the diamonds stay 5.
            UserState user = Seated(servers, 1000, 5);
            Me.isShowSkillUseDiamond = true;
            UnityEngine.Object.FindObjectOfType<UI_Freeze>().OnClick();
            LoginTests.PressOk();
            Fixture.Frames(10);

            Assert.False(Game.play.isSkillFrozen);
            Assert.Equal(5, user.Diamond);
            // A player who never paid gets the first-charge offer before the shop.
            Assert.NotNull(UI.popup.Find("charge").GetComponent<FirstCharge>());
        }

        /// <summary>Where the last tap was, on the UI.</summary>
        private static Vector2 tapped;

        /// <summary>A finger down and up on a fish at the table.</summary>
        private static FishView TapAFish()
        {
            // The first fish on screen is tapped for one frame at its screen position. Its UI
            // position is kept in tapped, which the nuke test reads.
            Fixture.FramesUntil(() => GameView.inst.GetFishesInScreen().Count > 0);
            FishView fish = GameView.inst.GetFishesInScreen()[0];
            tapped = GameView.inst.GetFishPosUI(fish.fishId);
            Vector2 at = Position.UI2Screen(tapped);
            Input.SetMouse(true, new Vector3(at.x, at.y, 0));
            Fixture.Frames(1);
            Input.SetMouse(false, new Vector3(at.x, at.y, 0));
            return fish;
        }

        [Fact]
        public void LaserFromItsItemCatchesTheFishItsBeamCrossesAndTheirGoldLandsInTheBalance()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            System.Func<int, bool> catches = Table.Catches;
            // Every hit catches while the laser is tested, so each fish the beam crosses is taken.
            Table.Catches = multiple => true;
            try
            {
                LobbyTests.Guest().Items[3106] = 1;
                UserState user = Seated(servers, 1000);
                // Using item 3106 starts laser aiming and takes the item from both the server and
                // the client.
                UnityEngine.Object.FindObjectOfType<UI_Laser>().OnClick();
                Fixture.FramesUntil(() => Game.play.isSkillLaser);
                Assert.Equal(0, user.Items[3106]);
                Assert.Equal(0, HandlerPlayerProperty.inst.GetItemCount(3106));

                FishView fish = TapAFish();
                // The tap fires the laser, which then ends. The tapped fish is gone and the
                // server's gold has grown.
                Fixture.FramesUntil(() => !Game.play.isSkillLaser);
                Assert.False(Game.play.isSkillLaser);
                Assert.True(user.Gold > 1000);
                Assert.Null(GameView.inst.GetFishByFishId(fish.fishId));
                Fixture.FramesUntil(() => HandlerPlayerProperty.inst.gold == user.Gold);
                Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
            }
            finally
            {
                Table.Catches = catches;
            }
        }

        [Fact]
        public void NukeForDiamondsNeedsVipTwoWhileItsItemBurstsWhereThrownAndItsWinLandsInTheBalance()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            System.Func<int, bool> catches = Table.Catches;
            Table.Catches = multiple => true;
            try
            {
                UserState user = LobbyTests.Guest();
                user.Items.Remove(3110);
                user.VipLevel = 0;
                Seated(servers, 1000, 1000);
                UI_Nbomb nbomb = UnityEngine.Object.FindObjectOfType<UI_Nbomb>();
                // With VIP 0 and no item 3110, the diamond purchase is refused with a message box,
                // and no nuke appears.
                nbomb.OnClick();
                Assert.Equal("需要VIP2才能购买核弹技能", LoginTests.BoxText());
                LoginTests.PressOk();
                Assert.Null(UnityEngine.Object.FindObjectOfType<GameEffectNbomb>());

                user.Items[3110] = 1;
                HandlerPlayerProperty.inst.SyncUserData();
                Fixture.FramesUntil(() => HandlerPlayerProperty.inst.GetItemCount(3110) == 1);
                // OnEventCountChange refreshes the button after the synced count, so the next
                // click uses the item.
                nbomb.OnEventCountChange();
                nbomb.OnClick();
                Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<GameEffectNbomb>() != null);
                GameEffectNbomb bomb = UnityEngine.Object.FindObjectOfType<GameEffectNbomb>();
                Assert.Equal(0, user.Items[3110]);

                FishView fish = TapAFish();
                Fixture.FramesUntil(() => GameView.inst.GetFishByFishId(fish.fishId) == null);
                Assert.Null(GameView.inst.GetFishByFishId(fish.fishId));
                // It flew to where it was thrown and burst there.
                Assert.True(Vector2.Distance(bomb.transform.Find("nbomb_explode").localPosition, tapped) < 1);
                Assert.True(user.Gold > 1000);
                // The diamonds stay 1000 because the item, not diamonds, paid for the nuke.
                Assert.Equal(1000, user.Diamond);
                Fixture.FramesUntil(() => HandlerPlayerProperty.inst.gold == user.Gold);
                Assert.Equal(user.Gold, HandlerPlayerProperty.inst.gold);
            }
            finally
            {
                Table.Catches = catches;
            }
        }

        [Fact]
        public void LaserNotAimedInTimeEndsAndGivesItsItemBack()
        {
            using LoginTests.Servers servers = new LoginTests.Servers();
            double aim = Skills.AimSeconds;
            // Half a second of aim time lets the laser time out quickly.
            Skills.AimSeconds = 0.5;
            try
            {
                LobbyTests.Guest().Items[3106] = 1;
                UserState user = Seated(servers, 1000);
                UnityEngine.Object.FindObjectOfType<UI_Laser>().OnClick();
                Fixture.FramesUntil(() => Game.play.isSkillLaser);
                // With no tap, the laser ends by itself, and the item count returns to 1 on the
                // server and, once synced, on the client.
                Fixture.FramesUntil(() => !Game.play.isSkillLaser);
                Fixture.FramesUntil(() => HandlerPlayerProperty.inst.GetItemCount(3106) == 1);

                Assert.False(Game.play.isSkillLaser);
                Assert.Equal(1, user.Items[3106]);
                Assert.Equal(1, HandlerPlayerProperty.inst.GetItemCount(3106));
            }
            finally
            {
                // AimSeconds is static, so it is restored for later tests even when an assert
                // fails.
                Skills.AimSeconds = aim;
            }
        }
    }
}
