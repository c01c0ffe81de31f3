/*
 * Writes server messages into a ServerLine connection and lets Handler's listeners handle them. It
 * then checks the models those listeners fill: the player, the bag, the sign-in, the wing, the
 * achievements and the magic box. Bind must run before any message is written. Its static flag
 * makes the binding happen once per run, however many tests call it.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class HandlerTests
    {
        /// <summary>
        /// Set by Bind and never reset, so Handler.inst.Init runs once even though
        /// LoginTests.Servers and these tests all call Bind.
        /// </summary>
        internal static bool bound;

        /// <summary>Handler's listeners, bound once as the boot scene does.</summary>
        internal static void Bind()
        {
            if (!bound)
            {
                // An empty audio_fmod file is written under the persistent CDN path so that it
                // exists by the time Init runs.
                string fmod = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, "audio_fmod");
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fmod));
                File.WriteAllText(fmod, "");
                Handler.inst.Init();
                bound = true;
            }
        }

        [Fact]
        public void LoginDataFromTheServerFillsThePlayerTheBagAndTheSignIn()
        {
            using ServerLine server = new ServerLine();
            server.Connect();
            Bind();

            server.Write("{\"cmd\":\"user_info\",\"udata\":{\"name\":\"Nemo\",\"level\":7,\"chip\":12345,\"diamond\":66,\"wingsInfo\":{},\"items\":{}}}");
            server.Write("{\"cmd\":\"item_list\",\"items\":[{\"itemId\":3106,\"count\":2},{\"itemId\":3102,\"count\":9}]}");
            server.Write("{\"cmd\":\"game_data\",\"gameId\":28,\"gdata\":{\"gLv\":5,\"isNewYearCheckInOpen\":true,\"dressWing\":10003,\"items\":{\"3106\":4}}}");
            // game_data is the last of the three messages, and its gLv of 5 becomes the weapon id.
            // Waiting for that weapon therefore means all three messages have been handled.
            Fixture.FramesUntil(() => Me.weaponId == 5);

            Assert.Equal("Nemo", Me.name);
            Assert.Equal(7, Me.level);
            Assert.Equal(12345, HandlerPlayerProperty.inst.gold);
            Assert.Equal(9, Bag.inst.GetItemInfoById(3102).count);
            // game_data's items give 3106 a count of 4, replacing the 2 from the item list. 3102
            // keeps the item list's 9.
            Assert.Equal(4, Bag.inst.GetItemInfoById(3106).count);
            Assert.True(Sign.festivalCheckIn);
            // A dressWing of 10003 is kept as wing id 3.
            Assert.Equal(3, Wing.inst.dressedWingId);
        }

        [Fact]
        public void AchievementSnapshotIsKeptAndOnlyAGrantedClaimRaisesItsReward()
        {
            using ServerLine server = new ServerLine();
            server.Connect();
            Bind();
            int shown = 0;
            System.Collections.Generic.List<int> granted = new System.Collections.Generic.List<int>();
            System.Action<object[]> onShow = args => shown++;
            // The reward event's third argument is the achievement id the reward was granted for.
            System.Action<object[]> onReward = args => granted.Add((int)args[2]);
            EventCenter.Listen("show_achievement_main", onShow);
            EventCenter.Listen("get_achievement_reward", onReward);

            server.Write("{\"cmd\":\"game_get_achievement_info\",\"main_id\":2,\"sub_id\":5,\"active_achievement_id\":205,\"achieveMains\":[{\"main_id\":2,\"name\":\"hunter\"}]}");
            server.Write("{\"cmd\":\"game_get_achievement_reward\",\"code\":1,\"curAchievementId\":205}");
            server.Write("{\"cmd\":\"game_get_achievement_reward\",\"code\":0,\"curAchievementId\":206,\"rewards\":[]}");
            Fixture.FramesUntil(() => granted.Count > 0);
            EventCenter.Ignore("show_achievement_main", onShow);
            EventCenter.Ignore("get_achievement_reward", onReward);

            // Each boot in this test run binds Handler again, so an event may come more than once.
            Assert.True(shown > 0);
            Assert.Equal(new[] { 2, 5, 205 }, new[] { Achievement.inst.main_id, Achievement.inst.sub_id, Achievement.inst.achievement_id });
            Assert.Equal("hunter", Achievement.inst.achieveMains[0].name);
            // Only the code-0 answer for 206 raised the reward event; the code-1 answer for 205
            // did not. Distinct folds together repeats that come from extra bindings.
            Assert.Equal(new[] { 206 }, granted.Distinct());
        }

        [Fact]
        public void MagicRewardListBeforeAnyInfoIsKept()
        {
            using ServerLine server = new ServerLine();
            server.Connect();
            Bind();
            // Cleared first, so the reward list alone must create AllMagicData.inst.
            AllMagicData.inst = null;

            server.Write("{\"cmd\":\"game_get_magicbox_rewards\",\"rewardArr\":[{\"pos\":1}]}");
            Fixture.FramesUntil(() => AllMagicData.inst != null && AllMagicData.inst.msgMagicRewardList != null);

            Assert.Equal(1, AllMagicData.inst.msgMagicRewardList.rewardArr[0].pos);
        }
    }
}
