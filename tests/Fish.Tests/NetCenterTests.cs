/*
 * Drives the client's network layer against a local server: each test connects, pushes JSON
 * command lines from the server side and waits frames until a registered callback has seen them.
 * Callbacks are keyed by a message's cmd string, so NetCenter.Listen has to be called before the
 * line arrives and Ignore after it. Known commands reach their callbacks as typed Msg objects and
 * others as the raw JObject. Heartbeats are raised through EventCenter instead, and a dropped
 * connection arrives as a socket_closed message.
 */
using System.Collections.Generic;
using FishServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fish.Tests
{
    public class NetCenterTests
    {
        [Fact]
        public void ServerLineReachesItsListenerAsTheTypedMessageOrTheRawObject()
        {
            using ServerLine server = new ServerLine();
            Me.userId = 10086;
            // Connect returns the first line the client sent, a bind_user request that carries the
            // Me.userId set just before it.
            JObject login = server.Connect();
            Assert.Equal("bind_user", (string)login["cmd"]);
            Assert.Equal(10086, (long)login["userId"]);

            MsgCatchFailed failed = null;
            JObject present = null;
            // The same delegate instances must later be passed to Ignore, so the lambdas are kept
            // in locals rather than written inline.
            System.Action<object> onFailed = obj => failed = (MsgCatchFailed)obj;
            System.Action<object> onPresent = obj => present = (JObject)obj;
            NetCenter.Listen("catch_failed", onFailed);
            NetCenter.Listen("game_present", onPresent);
            server.Write("{\"cmd\":\"catch_failed\",\"reason\":2,\"fishId\":31,\"bulletId\":7}");
            server.Write("{\"cmd\":\"game_present\",\"result\":{\"reason\":0}}");
            // Both lines are written in order, so waiting for the second one also covers the
            // first.
            Fixture.FramesUntil(() => present != null);
            NetCenter.Ignore("catch_failed", onFailed);
            NetCenter.Ignore("game_present", onPresent);

            // catch_failed arrives as a MsgCatchFailed with its three fields taken from the JSON,
            // while game_present keeps its nested result object.
            Assert.Equal(new[] { 2, 31, 7 }, new[] { failed.reason, failed.fishId, failed.bulletId });
            Assert.Equal(0, (int)present["result"]["reason"]);
        }

        [Fact]
        public void ServerStandInAnswersTheLoginWithTheUsersDataAndTheHeartbeat()
        {
            // The port is not fixed here; it is read back through server.Port once the server has
            // started.
            GameServer server = new GameServer(0);
            server.Start();
            Fixture.EmptyScene();
            Me.userId = 4242;
            MsgUserInfo user = null;
            MsgGameData game = null;
            MsgRoomList rooms = null;
            bool beat = false;
            System.Action<object> onUser = obj => user = (MsgUserInfo)obj;
            System.Action<object> onGame = obj => game = (MsgGameData)obj;
            System.Action<object> onRooms = obj => rooms = (MsgRoomList)obj;
            System.Action<object[]> onBeat = args => beat = true;
            NetCenter.Listen("user_info", onUser);
            NetCenter.Listen("game_data", onGame);
            NetCenter.Listen("room_list", onRooms);
            // The heartbeat reply is raised through EventCenter, whose handlers take an object
            // array, rather than through NetCenter.
            EventCenter.Listen("socket_recv_heartbeat", onBeat);
            // The finally block removes every callback and closes both ends even when a wait
            // fails, so the next test finds no open connection.
            try
            {
                NetCenter.Connect("127.0.0.1", server.Port);
                // Reaching room_list is taken as the point where the login replies have arrived.
                // The user and game data are asserted only after the connection is closed.
                Fixture.FramesUntil(() => rooms != null);
                NetSender.SendFishMsg("heart_beat", null);
                Fixture.FramesUntil(() => beat);
            }
            finally
            {
                NetCenter.Ignore("user_info", onUser);
                NetCenter.Ignore("game_data", onGame);
                NetCenter.Ignore("room_list", onRooms);
                EventCenter.Ignore("socket_recv_heartbeat", onBeat);
                NetCenter.Close();
                server.Stop();
            }

            // The server names a guest Guest followed by its user id, so 4242 gives Guest4242.
            Assert.Equal("Guest4242", user.udata.name);
            Assert.Equal(Global.fishGameId, game.gameId);
            Assert.NotEmpty(rooms.rooms);
            Assert.True(beat);
        }

        [Fact]
        public void MessageBeforeListenOrAfterIgnoreReachesNobody()
        {
            using ServerLine server = new ServerLine();
            server.Connect();
            List<int> heard = new List<int>();
            System.Action<object> onLock = obj => heard.Add(((MsgLockFish)obj).fId);
            bool beat = false;
            System.Action<object[]> onBeat = args => beat = true;
            EventCenter.Listen("socket_recv_heartbeat", onBeat);

            // This first focus_fish arrives before any callback is registered. The heartbeat after
            // it shows when it has been handled.
            server.Write("{\"cmd\":\"focus_fish\",\"seatId\":1,\"fId\":1}");
            server.Write("{\"cmd\":\"heart_beat\"}");
            Fixture.FramesUntil(() => beat);
            NetCenter.Listen("focus_fish", onLock);
            server.Write("{\"cmd\":\"focus_fish\",\"seatId\":1,\"fId\":2}");
            Fixture.FramesUntil(() => heard.Count > 0);
            NetCenter.Ignore("focus_fish", onLock);
            // beat is reset so that the next wait needs a fresh heartbeat, which proves the fId 3
            // line was handled after Ignore.
            beat = false;
            server.Write("{\"cmd\":\"focus_fish\",\"seatId\":1,\"fId\":3}");
            server.Write("{\"cmd\":\"heart_beat\"}");
            Fixture.FramesUntil(() => beat);
            EventCenter.Ignore("socket_recv_heartbeat", onBeat);

            // Only fId 2 is heard, the one line sent between Listen and Ignore.
            Assert.Equal(new[] { 2 }, heard);
        }

        [Fact]
        public void ServerDropIsDeliveredAsSocketClosed()
        {
            using ServerLine server = new ServerLine();
            server.Connect();
            bool closed = false;
            System.Action<object> onClosed = obj => closed = true;
            NetCenter.Listen("socket_closed", onClosed);

            // Drop closes the server's end. The client reports this through NetCenter as a
            // socket_closed message, not through EventCenter.
            server.Drop();
            Fixture.FramesUntil(() => closed);
            NetCenter.Ignore("socket_closed", onClosed);

            Assert.True(closed);
        }
    }
}
