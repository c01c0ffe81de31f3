// Stand-in of the game's HTTP servers: the CDN (status.txt, manifest.txt and the bundles under
// /<cdnVer>/<platform>/) and the web API the client calls (getconn, the app-store check, user info,
// the hall's notice page, BI reports), with the notices of the platform's billing and real-name backends. Binds 127.0.0.1
// only.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace FishServer
{
    public class HttpServer
    {
        public int Port { get; private set; }
        /// <summary>The flat folder served as the CDN: FISH_CDN_DIR or the repository's StreamingAssets.</summary>
        public string CdnDir { get; set; }
        /// <summary>App-store update: "none", "optional" or "forced" (FISH_UPDATE).</summary>
        public string Update { get; set; }
        public string UpdateUrl { get; set; }
        /// <summary>The game socket's port that getconn hands out (FISH_GAME_PORT).</summary>
        public int GamePort { get; set; }
        /// <summary>While the servers are under maintenance, getconn answers 503.</summary>
        public bool Maintenance { get; set; }
        /// <summary>The address the web API was last started on ("http://127.0.0.1:port/").</summary>
        public static string Address { get; private set; } = "";

        private HttpListener listener;

        public HttpServer(int port)
        {
            Port = port;
            string dir = Environment.GetEnvironmentVariable("FISH_CDN_DIR");
            CdnDir = string.IsNullOrEmpty(dir) ? FindStreamingAssets() : Path.GetFullPath(dir);
            Update = Environment.GetEnvironmentVariable("FISH_UPDATE") ?? "none";
            UpdateUrl = Environment.GetEnvironmentVariable("FISH_UPDATE_URL") ?? "http://127.0.0.1/fish.apk";
            GamePort = Program.EnvInt("FISH_GAME_PORT", 5081);
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            Address = "http://127.0.0.1:" + Port + "/";
            Task.Run(Loop);
        }

        public void Stop()
        {
            listener?.Close();
        }

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            byte[] body;
            string type = "application/json";
            try
            {
                string path = ctx.Request.Url.AbsolutePath.Trim('/');
                string json = Api(path, ctx.Request.QueryString, ctx.Request.Url.Query);
                if (Maintenance && path == "fish3d/getconn")
                {
                    status = 503;
                    body = Encoding.UTF8.GetBytes("maintenance");
                }
                else if (json != null)
                {
                    body = Encoding.UTF8.GetBytes(json);
                    type = path == Lobby.NoticePage ? "text/html; charset=utf-8" : type;
                }
                else
                {
                    type = "application/octet-stream";
                    body = Cdn(path);
                    if (body == null)
                    {
                        status = 404;
                        body = Encoding.UTF8.GetBytes("not found");
                    }
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            Console.WriteLine("http {0} {1} -> {2} ({3} bytes)", ctx.Request.HttpMethod, ctx.Request.RawUrl, status, body.Length);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("http response failed: " + e.Message);
            }
        }

        /// <summary>The web API's answer to path, or null when path is not an API call.</summary>
        private string Api(string path, NameValueCollection query, string rawQuery)
        {
            switch (path)
            {
                case "fish3d/getconn":
                    return JsonSerializer.Serialize(new { code = 0, ip = "127.0.0.1", port = GamePort });
                case "fish3d/api/hall/u3d_app_store":
                    bool due = Update == "optional" || Update == "forced";
                    return JsonSerializer.Serialize(new { code = 0, isGotoAppStore = due, isForce = Update == "forced", appStoreUrl = UpdateUrl });
                case "fish3d/sales/getUserInfo":
                    UserState user = UserState.Get(int.Parse(query["userId"]));
                    string created = user.Created.ToString("yyyy-MM-dd HH:mm:ss");
                    return JsonSerializer.Serialize(new { code = 0, result = new { code = 0, name = user.Name, level = user.Level, createTime = created, vipLevel = user.VipLevel } });
                case "fish3d/api/pay/notify":
                    // The billing backend: an order was paid.
                    Store.Paid(query["orderId"]);
                    return "{\"code\":0}";
                case "fish3d/api/identity/notify":
                    // The real-name service: a player's identity was accepted, with the age it gives.
                    Login.Certified(UserState.Get(int.Parse(query["userId"])), int.Parse(query["age"]));
                    return "{\"code\":0}";
                case "fish3d/api/phone/notify":
                    // The account backend: a phone was bound to a player's account.
                    Login.PhoneBound(UserState.Get(int.Parse(query["userId"])), query["mobile"]);
                    return "{\"code\":0}";
                case Lobby.NoticePage:
                    return Lobby.NoticeHtml();
                case "fish3d/api/bi/report":
                    Console.WriteLine("bi report {0}", Uri.UnescapeDataString(rawQuery.TrimStart('?')));
                    return "{\"code\":0}";
            }
            return null;
        }

        /// <summary>The CDN file at "<cdnVer>/<platform>/<file>", or null when there is none.</summary>
        private byte[] Cdn(string path)
        {
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 3 || Array.IndexOf(parts, "..") >= 0)
            {
                return null;
            }
            string name = string.Join('/', parts, 2, parts.Length - 2);
            string manifest = Path.Combine(CdnDir, "manifest.txt");
            if (name == "status.txt")
            {
                if (!File.Exists(manifest))
                {
                    return null;
                }
                byte[] md5 = MD5.HashData(File.ReadAllBytes(manifest));
                return Encoding.UTF8.GetBytes(Convert.ToHexString(md5).ToLowerInvariant());
            }
            string file = Path.Combine(CdnDir, name);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        /// <summary>StreamingAssets found walking up from the current directory, then from the program's.</summary>
        internal static string FindStreamingAssets()
        {
            foreach (string start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "StreamingAssets");
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return Path.GetFullPath("StreamingAssets");
        }
    }
}
