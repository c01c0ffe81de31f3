/*
 * Tests two client models fed with parsed server data. RoomMatch's info, start, end and release
 * calls set, keep and clear the room tournament state, timer and rankings. BallTrack.Parse
 * installs the parsed track on Ballinko. The first test also proves that the match info is stored
 * before show_rmatch_data_ready is raised.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fish.Tests
{
    public class RoomMatchTests
    {
        [Fact]
        public void MatchInfoIsStoredBeforeTheViewIsToldAndTheEndKeepsTheRanking()
        {
            // -2 differs from the -1 sent, so -2 afterwards means the listener never ran, and any
            // other value means it ran before the state was stored.
            int readyState = -2;
            System.Action<object[]> ready = args => readyState = RoomMatch.Inst.matchState;
            EventCenter.Listen("show_rmatch_data_ready", ready);

            JObject info = JObject.Parse("{\"matchConfigId\":3,\"level\":1,\"matchState\":-1,\"timerLeft\":125,\"ranks\":[{\"sid\":2,\"sc\":40}]}");
            RoomMatch.inst.SetRoomMatchInfo(info.ToObject<MsgRoomMatchInfo>());
            EventCenter.Ignore("show_rmatch_data_ready", ready);

            Assert.Equal(-1, readyState);
            // A timerLeft of 125 seconds is 2 minutes 5 seconds, formatted as 02:05.
            Assert.Equal("02:05", RoomMatch.Inst.FormatTime(RoomMatch.inst.timerLeft));
            Assert.Equal(40, RoomMatch.inst._rankInfoList[0].sc);

            RoomMatch.inst.SetRoomMatchStart(new MsgRoomTournamentStart { timeLong = 300 });
            Assert.True(RoomMatch.inst._isInRoomMatch);
            JObject end = JObject.Parse("{\"rank\":1,\"rankList\":[{\"id\":\"a\",\"rank\":1,\"score\":90},{\"id\":\"b\",\"rank\":2,\"score\":60}]}");
            RoomMatch.inst.SetRoomMatchEnd(end.ToObject<MsgRoomTournamentEnd>());
            Assert.False(RoomMatch.inst._isInRoomMatch);
            // The end message's rankList is kept in the order it arrived.
            Assert.Equal(new List<string> { "a", "b" }, RoomMatch.Inst._rankList.ConvertAll(row => row.id));

            RoomMatch.inst.ReleaseRoomMatch();
            Assert.Empty(RoomMatch.Inst._rankList);
            // Release empties the ranking and resets matchConfigId from 3 to 0.
            Assert.Equal(0, RoomMatch.inst.matchConfigId);
        }

        [Fact]
        public void ParsedBallPathBecomesTheBallinkoTrack()
        {
            BallTrack track = new BallTrack();
            // The spaces in the text are tolerated: it still parses to four columns.
            track.Parse("3, 4,3,2");

            Assert.Same(track, Ballinko.inst.track);
            Assert.Equal(new List<int> { 3, 4, 3, 2 }, Ballinko.inst.track.columns);
        }
    }
}
