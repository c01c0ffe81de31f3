// Stand-in of the game's servers: starts the HTTP part (CDN and web API) and runs until killed.
using System;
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
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.WaitOne();
            http.Stop();
        }

        public static int EnvInt(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
        }
    }
}
