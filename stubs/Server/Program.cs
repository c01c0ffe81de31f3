// Stand-in of the game's servers: starts the HTTP part (CDN and web API) and the game socket, and
// takes lines on standard input until killed: "push <json>" sends that message to every client of
// the socket; "maintenance on" drops them and has getconn refuse, "maintenance off" ends it.
using System;
using System.Text.Json.Nodes;
using System.Threading;

namespace FishServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            HttpServer http = new HttpServer(EnvInt("FISH_HTTP_PORT", 5080));
            http.Start();
            Console.WriteLine("http on 127.0.0.1:{0}, cdn {1}", http.Port, http.CdnDir);
            GameServer game = new GameServer(http.GamePort);
            game.Start();
            Console.WriteLine("game socket on 127.0.0.1:{0}", game.Port);
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            new Thread(() => ReadCommands(http, game)) { IsBackground = true }.Start();
            stop.WaitOne();
            game.Stop();
            http.Stop();
        }

        private static void ReadCommands(HttpServer http, GameServer game)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.StartsWith("push "))
                {
                    try
                    {
                        game.Push(JsonNode.Parse(line.Substring(5)).AsObject());
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("push: " + e.Message);
                    }
                }
                else if (line == "maintenance on" || line == "maintenance off")
                {
                    http.Maintenance = line == "maintenance on";
                    if (http.Maintenance)
                    {
                        game.DropAll();
                    }
                    Console.WriteLine(line);
                }
                else if (line.Length > 0)
                {
                    Console.WriteLine("commands: push <json>, maintenance on|off");
                }
            }
        }

        public static int EnvInt(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
        }
    }
}
