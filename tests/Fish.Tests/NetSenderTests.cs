using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fish.Tests
{
    public class NetSenderTests
    {
        [Fact]
        public void RequestsReachTheServerAsJsonLines()
        {
            Fixture.EmptyScene();
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            try
            {
                Me.userId = 1001;
                Game.roomId = 2;
                Game.tableId = 5;
                Game.seatId = 3;
                NetCenter.Connect("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
                using TcpClient client = server.AcceptTcpClient();
                client.ReceiveTimeout = 5000;
                StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                Assert.Equal("bind_user", (string)JObject.Parse(reader.ReadLine())["cmd"]);
                Fixture.Frames(2);

                NetSender.SendHallMsg("item", "list");
                JObject hall = JObject.Parse(reader.ReadLine());
                Assert.Equal("item", (string)hall["cmd"]);
                Assert.Equal("list", (string)hall["action"]);
                Assert.Equal(1001L, (long)hall["userId"]);
                Assert.Equal(Global.fishGameId, (int)hall["gameId"]);

                NetSender.BagBuyItem(3, 1101);
                JObject buy = JObject.Parse(reader.ReadLine());
                Assert.Equal("item_fish", (string)buy["cmd"]);
                Assert.Equal("buy", (string)buy["action"]);
                Assert.Equal(3, (int)buy["count"]);
                Assert.Equal(1101, (int)buy["itemId"]);
                Assert.Equal(1001L, (long)buy["userId"]);

                NetSender.LockFish(7);
                JObject lockFish = JObject.Parse(reader.ReadLine());
                Assert.Equal("table_call", (string)lockFish["cmd"]);
                Assert.Equal("skill", (string)lockFish["action"]);
                Assert.Equal("fish", (string)lockFish["subAction"]);
                Assert.Equal(7, (int)lockFish["fId"]);
                Assert.Equal(new[] { 2, 5, 3 }, new[] { (int)lockFish["roomId"], (int)lockFish["tableId"], (int)lockFish["seatId"] });

                NetSender.SendFishMsg("heart_beat", null);
                NetSender.SendFishMsg("game", "flap_your_face", new object[] { "isPopup", true });
                JObject beat = JObject.Parse(reader.ReadLine());
                Assert.Equal("heart_beat", (string)beat["cmd"]);
                Assert.Null(beat["action"]);
                Assert.True((bool)JObject.Parse(reader.ReadLine())["isPopup"]);
            }
            finally
            {
                NetCenter.Close();
                server.Stop();
            }
        }
    }
}
