/*
 * Drives activity models directly with hand-built messages, without a scene or server, and counts
 * the EventCenter events they raise. Each listener is removed before the assertions, so a failing
 * assert leaves none behind to be counted by later tests.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fish.Tests
{
    public class ActivityTests
    {
        [Fact]
        public void OwnChgSetsTorpedoesAndTellsThePanelsOthersDoNot()
        {
            // Only messages for this id count: player 502's torpedoes are ignored, and 501's
            // gold-only change leaves torpedo at 0. Only the big_firecrackers change updates it
            // and raises the single event.
            Me.userId = 501;
            ActivityHuntShark shark = new ActivityHuntShark();
            int updates = 0;
            Action<object[]> onUpdate = args => updates++;
            EventCenter.Listen("update_new_year_data", onUpdate);

            shark.ChangeData(new MsgChg { userId = 502, ud = JObject.Parse("{\"big_firecrackers\":9}") });
            shark.ChangeData(new MsgChg { userId = 501, ud = JObject.Parse("{\"gold\":100}") });
            Assert.Equal(0, shark.torpedo);
            shark.ChangeData(new MsgChg { userId = 501, ud = JObject.Parse("{\"big_firecrackers\":12}") });
            EventCenter.Ignore("update_new_year_data", onUpdate);

            Assert.Equal(12, shark.torpedo);
            Assert.Equal(1, updates);
        }

        [Fact]
        public void NewbieShotsCountDownTheChipsAndTheShotsLeft()
        {
            NewbieReward reward = new NewbieReward();
            int changes = 0;
            Action<object[]> onChange = args => changes++;
            EventCenter.Listen("newbie_reward_change", onChange);

            reward.SetNewbieReward(new MsgNewBieRewardInfo { isOpen = 1, needCostChip = 1000 });
            // A 30-chip shot takes 1000 to 970; the 33 shots left match 970 / 30 rounded up.
            reward.OnFireResponse(30, 1001);
            double chipsAfterShot = reward.needCostChip;
            double shotsAfterShot = reward.needFireNum;
            // After the reset the task is off and chips are 0, and the shot after it leaves them
            // at 0.
            reward.ResetNewbieData();
            reward.OnFireResponse(30, 1001);
            EventCenter.Ignore("newbie_reward_change", onChange);

            Assert.Equal(970, chipsAfterShot);
            Assert.Equal(33, shotsAfterShot);
            Assert.False(NewbieReward.isShowNewbieTask);
            Assert.Equal(0, reward.needCostChip);
            Assert.Equal(2, changes);
        }

        [Fact]
        public void PigKillTellsWhereItDiedBeforeWhichSeatSpins()
        {
            List<string> calls = new List<string>();
            Action<object[]> onDie = args => calls.Add("die " + (int)args[0]);
            Action<object[]> onSlot = args => calls.Add("slot " + (int)args[0]);
            EventCenter.Listen("game_pig_die", onDie);
            EventCenter.Listen("game_pig_slot", onSlot);

            GoldenPig pig = new GoldenPig();
            // The kill reports the fish id's death before the seat's slot spin, and keeps the
            // message as killReward.
            pig.OnGoldPigSlot(new MsgPigBossKillReward { seatId = 2, fishId = 77, rewardChip = 5000 });
            EventCenter.Ignore("game_pig_die", onDie);
            EventCenter.Ignore("game_pig_slot", onSlot);

            Assert.Equal(new[] { "die 77", "slot 2" }, calls);
            Assert.Equal(5000, pig.killReward.rewardChip);
        }
    }
}
