// Stand-in of the game server's ballinko: a player's balls, the chips they won and the bucket
// pool are the server's own gift (a pushed game_get_pinball_info), which the lobby asks for; with
// none pushed, the balls are those the pearl gift's ball task gave and the pool is the buckets. A
// launch drops one ball from a bucket at random down Rows peg rows, a column left, right or none
// at each, into the bucket under its last column, whose chips it wins in gold (telling the balance).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Ballinko
    {
        public const int Rows = 5;
        private static readonly Random random = new Random();

        /// <summary>A connection's balls, chips won and bucket pool.</summary>
        private class Board
        {
            public int Balls;
            public long Chips;
            public List<int> Pool = new List<int>();
        }

        public static void Register(GameServer server)
        {
            server.On("game_get_pinball_info", (session, request) =>
            {
                Board board = session.Kept<Board>();
                lock (board)
                {
                    if (board.Pool.Count == 0)
                    {
                        board.Pool = new List<int>(Activities.BallBuckets);
                    }
                    JsonArray pool = new JsonArray();
                    board.Pool.ForEach(chips => pool.Add(chips));
                    session.Send("game_get_pinball_info", new JsonObject { ["ballNum"] = board.Balls + session.User.Activity.Balls, ["chipNum"] = board.Chips, ["bucketPool"] = pool });
                }
            });
            server.On("game_get_pinball_path", Launch);
            server.Pushed += (session, msg) =>
            {
                if ((string)msg["cmd"] == "game_get_pinball_info")
                {
                    Board board = session.Kept<Board>();
                    lock (board)
                    {
                        board.Balls = (int?)msg["ballNum"] ?? 0;
                        board.Chips = (long?)msg["chipNum"] ?? 0;
                        board.Pool = new List<int>();
                        foreach (JsonNode chips in msg["bucketPool"]?.AsArray() ?? new JsonArray())
                        {
                            board.Pool.Add((int)chips);
                        }
                    }
                }
            };
        }

        private static void Launch(Session session, JsonObject request)
        {
            UserState user = session.User;
            Board board = session.Kept<Board>();
            JsonObject answer;
            lock (board)
            {
                if (board.Balls + user.Activity.Balls <= 0 || board.Pool.Count == 0)
                {
                    answer = new JsonObject { ["code"] = 1, ["ballNum"] = board.Balls + user.Activity.Balls, ["totalChip"] = board.Chips };
                }
                else
                {
                    int start = random.Next(board.Pool.Count);
                    int column = start;
                    List<int> path = new List<int>();
                    for (int row = 0; row < Rows; row++)
                    {
                        column = Math.Clamp(column + random.Next(-1, 2), 0, board.Pool.Count - 1);
                        path.Add(column);
                    }
                    if (board.Balls > 0)
                    {
                        board.Balls--;
                    }
                    else
                    {
                        user.Activity.Balls--;
                    }
                    board.Chips += board.Pool[column];
                    user.Gold += board.Pool[column];
                    answer = new JsonObject
                    {
                        ["code"] = 0,
                        ["startPos"] = start,
                        ["endPos"] = column,
                        ["ballNum"] = board.Balls + user.Activity.Balls,
                        ["totalChip"] = board.Chips,
                        ["path"] = string.Join(",", path),
                    };
                }
            }
            session.Send("game_get_pinball_path", answer);
            if ((int)answer["code"] == 0)
            {
                session.Send("chg", new JsonObject { ["userId"] = user.UserId, ["ud"] = new JsonObject { ["chip"] = user.Gold } });
            }
        }
    }
}
