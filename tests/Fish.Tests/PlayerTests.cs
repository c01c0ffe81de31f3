/*
 * Tests per-player state. HandlerPlayerProperty holds pending gains, each registered with a delay,
 * a count and an item id. A gain is applied either when event_add_property is triggered with the
 * id it returned or when its delay runs out. Game.Init builds the seated players from a table
 * message, and Game.Release clears them again.
 */
using System.Collections.Generic;
using Xunit;

namespace Fish.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void RegisteredGainsLandOnTheirEventOrAfterTheirDelayOnce()
        {
            Fixture.EmptyScene();
            HandlerPlayerProperty property = HandlerPlayerProperty.inst;
            long gold = property.gold;
            long diamond = property.diamond;
            List<long> shownDiamonds = new List<long>();
            System.Action<object[]> onDiamond = args => shownDiamonds.Add((long)args[1]);
            EventCenter.Listen("diamond_info_change", onDiamond);

            // RegisterPropertyEvent returns an id for the pending gain. Judged by the asserts
            // below, item 101 lands on gold and item 102 on diamonds.
            int coins = property.RegisterPropertyEvent(10f, 500, 101);
            property.RegisterPropertyEvent(0.5f, 7, 102);
            int dropped = property.RegisterPropertyEvent(1f, 3, 101);
            Assert.Equal(gold, property.gold);
            EventCenter.Trigger(PropertyEvents.event_add_property, coins);
            // Triggering the same id twice still adds the 500 only once.
            EventCenter.Trigger(PropertyEvents.event_add_property, coins);
            Assert.Equal(gold + 500, property.gold);

            // After 5 frames the 0.5 second diamond gain is still pending. After 15 more it has
            // landed, and diamond_info_change has fired exactly once, carrying the new total in
            // args[1].
            Fixture.Frames(5);
            Assert.Equal(diamond, property.diamond);
            Fixture.Frames(15);
            Assert.Equal(diamond + 7, property.diamond);
            Assert.Equal(new List<long> { diamond + 7 }, shownDiamonds);

            // A new table drops what is still pending; a delay of 0 applies at once.
            property.ClearEvtList();
            // The dropped gain was cleared, so neither its trigger nor 40 more frames add its 3 to
            // gold.
            EventCenter.Trigger(PropertyEvents.event_add_property, dropped);
            Fixture.Frames(40);
            Assert.Equal(gold + 500, property.gold);
            int items = property.GetItemCount(3564);
            // A delay of 0 applies at once and a negative count subtracts: adding 2 and then -1
            // leaves items + 1.
            property.RegisterPropertyEvent(0f, 2, 3564);
            property.RegisterPropertyEvent(0f, -1, 3564);
            Assert.Equal(items + 1, property.GetItemCount(3564));
            EventCenter.Ignore("diamond_info_change", onDiamond);
        }

        [Fact]
        public void TableInfoSeatsThePlayersUntilRelease()
        {
            long userId = Me.userId;
            Me.userId = 9001;
            try
            {
                // Me.userId 9001 matches the first MsgSit, which makes seat 2 the local player.
                // The second player names 9001 as its hostUserId, and that is what makes seat 3
                // count as this player's robot.
                Game.Init(new MsgTableInfo
                {
                    roomId = 280020001,
                    tableId = 5,
                    seatId = 2,
                    players = new List<MsgSit>
                    {
                        new MsgSit { userId = 9001, seatId = 2, gold = 1000, gLv = 2103, maxGLv = 2110 },
                        new MsgSit { userId = 77, seatId = 3, hostUserId = 9001 },
                    },
                });
                Assert.True(Game.playing);
                Assert.Equal(2, Game.players.me.seatId);
                // maxWeapon follows maxGLv 2110, not the current gLv 2103.
                Assert.Equal(2110, Game.players.me.maxWeapon.weaponId);
                Assert.Equal(3, Game.players.Get(77L).seatId);
                Assert.True(RobotModel.isMyRobot(3));
                Assert.False(RobotModel.isMyRobot(2));

                PlayerInfo entered = Game.players.PlayerEnter(new MsgSit { userId = 88, seatId = 4 });
                Assert.Same(entered, Game.players.Get(4));
                Game.players.PlayerLeave(new MsgLeave { userId = 77, seatId = 3 });
                Assert.Null(Game.players.Get(77L));
                // Once seat 3 has left, it no longer counts as this player's robot.
                Assert.False(RobotModel.isMyRobot(3));

                Game.Release();
                Assert.False(Game.playing);
                Assert.Null(Game.players);
                Assert.Equal(0, Game.roomId);
            }
            finally
            {
                // The finally block releases again so that a failed assert does not leave a game
                // playing, and it puts back the previous Me.userId.
                Game.Release();
                Me.userId = userId;
            }
        }
    }
}
