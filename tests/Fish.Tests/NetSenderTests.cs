/*
 * Checks that each sender helper writes one JSON line per request. The lines are read back in
 * order on the server side of a ServerLine, and the user, game and table ids come from the static
 * Me and Game fields set before connecting.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fish.Tests
{
    public class NetSenderTests
    {
        [Fact]
        public void RequestsReachTheServerAsJsonLines()
        {
            using ServerLine server = new ServerLine();
            Me.userId = 1001;
            Game.roomId = 2;
            Game.tableId = 5;
            Game.seatId = 3;
            server.Connect();

            // SendHallMsg adds userId and Global.fishGameId as gameId to the cmd and action it is
            // given.
            NetSender.SendHallMsg("item", "list");
            JObject hall = server.Read();
            Assert.Equal("item", (string)hall["cmd"]);
            Assert.Equal("list", (string)hall["action"]);
            Assert.Equal(1001L, (long)hall["userId"]);
            Assert.Equal(Global.fishGameId, (int)hall["gameId"]);

            // BagBuyItem takes the count first and the item id second, and sends them as item_fish
            // with action buy.
            NetSender.BagBuyItem(3, 1101);
            JObject buy = server.Read();
            Assert.Equal("item_fish", (string)buy["cmd"]);
            Assert.Equal("buy", (string)buy["action"]);
            Assert.Equal(3, (int)buy["count"]);
            Assert.Equal(1101, (int)buy["itemId"]);

            // LockFish goes out as a table_call skill request on fish, carrying the roomId,
            // tableId and seatId set on Game above.
            NetSender.LockFish(7);
            JObject lockFish = server.Read();
            Assert.Equal("table_call", (string)lockFish["cmd"]);
            Assert.Equal("skill", (string)lockFish["action"]);
            Assert.Equal("fish", (string)lockFish["subAction"]);
            Assert.Equal(7, (int)lockFish["fId"]);
            Assert.Equal(new[] { 2, 5, 3 }, new[] { (int)lockFish["roomId"], (int)lockFish["tableId"], (int)lockFish["seatId"] });

            // Both messages are sent before either is read, and the reads return them in order.
            // The null action leaves the action key out. The object array is written as a key
            // followed by its value, which gives isPopup true.
            NetSender.SendFishMsg("heart_beat", null);
            NetSender.SendFishMsg("game", "flap_your_face", new object[] { "isPopup", true });
            JObject beat = server.Read();
            Assert.Equal("heart_beat", (string)beat["cmd"]);
            Assert.Null(beat["action"]);
            Assert.True((bool)server.Read()["isPopup"]);
        }
    }
}
