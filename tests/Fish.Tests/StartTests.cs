/*
 * Exercises the client's start-up on the host. PointClientAtServer finds a free loopback port,
 * points every server and CDN URL at it, picks a fresh version folder, and returns an HttpServer
 * not yet started, so each test decides when it answers. CdnWith builds a temporary CDN folder
 * with one bundle rewritten and its manifest line updated to match. The tests load the boot or
 * login scene and step frames until a scene or window appears. They then check the retry box, the
 * files saved in the persistent data folder, the download tip and the app-update window.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using FishServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    /// <summary>The start as the program joins it: the host's scenes, SceneBoot, Res and the server stand-in.</summary>
    public class StartTests
    {
        /// <summary>A server stand-in on a free port that the client is pointed at, and a fresh version folder.</summary>
        internal static HttpServer PointClientAtServer()
        {
            // Binding port 0 lets the OS choose a free port. The listener is stopped at once so
            // that HttpServer can bind the same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Global.srvUrl = Global.cdnUrl1 = Global.cdnUrl2 = "http://127.0.0.1:" + port + "/";
            // The SDK's backends (payment, real name) tell the same server.
            Environment.SetEnvironmentVariable("FISH_SERVER_URL", Global.srvUrl);
            // A new cdnVer each time gives a version folder no earlier test has filled, so
            // downloads and manifests start from nothing.
            Global.cdnVer = "start-" + Guid.NewGuid().ToString("N");
            Fish.Host.Program.RegisterScenes();
            Fixture.EmptyScene();
            // The server is returned unstarted. The boot test relies on it being down at first,
            // and the other tests call Start themselves.
            return new HttpServer(port);
        }

        /// <summary>A copy of the packaged files to serve as the CDN, in which that bundle changed, its manifest line too.</summary>
        internal static string CdnWith(string bundle, string content)
        {
            string cdn = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "fish-cdn-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(cdn);
            foreach (string file in Directory.GetFiles(Res.GetStreamingAssetsFilePath("")))
            {
                File.Copy(file, System.IO.Path.Combine(cdn, System.IO.Path.GetFileName(file)));
            }
            File.WriteAllText(System.IO.Path.Combine(cdn, bundle), content);
            // The digest is written as upper-case hex. The manifest line is rebuilt as name, byte
            // length and digest, so the lobby test's 25-byte content gives "ui_lobby 25 " followed
            // by the hex digest.
            string md5 = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(System.IO.Path.Combine(cdn, bundle))));
            string manifest = string.Join("\n", File.ReadAllLines(System.IO.Path.Combine(cdn, "manifest.txt"))
                .Select(line => line.StartsWith(bundle + " ") ? bundle + " " + new FileInfo(System.IO.Path.Combine(cdn, bundle)).Length + " " + md5 : line)) + "\n";
            File.WriteAllText(System.IO.Path.Combine(cdn, "manifest.txt"), manifest);
            return cdn;
        }

        private static string ActiveScene()
        {
            return SceneManager.GetActiveScene().name;
        }

        [Fact]
        public void BootRetriesWhileTheServerIsDownThenChecksTheManifestAndOpensLogin()
        {
            HttpServer server = PointClientAtServer();
            SceneManager.LoadScene("boot");
            // With the server not started, the boot scene's first request fails and it shows its
            // retry box.
            Fixture.FramesUntil(() => GameObject.Find("MessageBox/message_box") != null);
            Transform box = GameObject.Find("MessageBox/message_box").transform;
            Assert.Equal("连接服务器失败，正在重试", box.Find("text").GetComponent<Text>().text);

            server.Start();
            try
            {
                // Pressing OK once the server is up makes the boot scene try again, and this time
                // it reaches the login scene.
                box.Find("btn_ok").GetComponent<Button>().onClick.Invoke();
                Fixture.FramesUntil(() => ActiveScene() == "login" && GameObject.Find("Canvas/UIRoot/login") != null);
            }
            finally
            {
                server.Stop();
            }

            Assert.NotNull(GameObject.Find("Canvas/UIRoot/login"));
            // No CdnDir is set, so the manifest the client saved to the data folder equals the
            // packaged one.
            Assert.Equal(File.ReadAllText(Res.GetStreamingAssetsFilePath("manifest.txt")), File.ReadAllText(Res.GetPersistentFilePath("manifest.txt")));
        }

        [Fact]
        public void LoginSceneOpensTheLoginScreenWithItsScriptAndParts()
        {
            PointClientAtServer();
            SceneManager.LoadScene("login");
            Fixture.Frames(3);

            LoginUI login = GameObject.Find("Canvas/UIRoot/login").GetComponent<LoginUI>();
            Assert.NotNull(login);
            Assert.Equal(Global.displayVersion, login.externalVersionText.text);
            // Assert.Same checks by reference that loginButtons is the very component on the
            // loginButtons child.
            Assert.Same(login.loginButtons, login.transform.Find("loginButtons").GetComponent<LoginButtons>());
        }

        [Fact]
        public void ChangedBundleOnTheCdnIsDownloadedWithItsGroupCheckedAndUsedFromTheDataFolder()
        {
            string changed = "### lobby_marker\nupdated\n";
            string cdn = CdnWith("ui_lobby", changed);
            string manifest = File.ReadAllText(System.IO.Path.Combine(cdn, "manifest.txt"));
            string md5 = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(System.IO.Path.Combine(cdn, "ui_lobby"))));

            HttpServer server = PointClientAtServer();
            server.CdnDir = cdn;
            server.Start();
            string shownTip = null;
            try
            {
                SceneManager.LoadScene("boot");
                // At boot only the manifest is fetched; the changed bundle is not in the data
                // folder until a scene asks for it.
                Fixture.FramesUntil(() => ActiveScene() == "login");
                Assert.Equal(manifest, File.ReadAllText(Res.GetPersistentFilePath("manifest.txt")));
                Assert.False(File.Exists(Res.GetPersistentFilePath("ui_lobby")));

                // The way the client goes back to login with the lobby's resources (NetMonitor).
                SceneLoading.LoadScene("login", "lobby");
                Fixture.Frames(1);
                // The latest non-empty progress text and tip are kept on each frame, because the
                // Loading window is gone by the time the login scene is active.
                Fixture.FramesUntil(() =>
                {
                    Loading loading = UnityEngine.Object.FindObjectOfType<Loading>();
                    if (loading != null && loading.percent.text.Length > 0)
                    {
                        shownTip = loading.percent.text + " " + loading.tips1.text;
                    }
                    return ActiveScene() == "login";
                });
            }
            finally
            {
                server.Stop();
            }

            // The 25-byte bundle is still reported as 1MB in the tip.
            Assert.StartsWith("共1MB", shownTip);
            Assert.EndsWith("正在为您下载更新资源包", shownTip);
            Assert.Equal(changed, File.ReadAllText(Res.GetPersistentFilePath("ui_lobby")));
            Assert.Equal(md5, Res.GetFileMD5FromPersistentDataPath("ui_lobby"));
            // Releasing the bundle and loading it again makes Asset read the downloaded copy. Its
            // "### lobby_marker" line names the text that follows, which LoadText returns.
            Asset.Release("ui_lobby");
            Asset.LoadBundle("ui_lobby");
            Assert.Equal("updated\n", Asset.LoadText("lobby_marker"));
            // Later tests load the shipped lobby again.
            Asset.Release("ui_lobby");
        }

        /// <summary>The boot scene, once its manifest is in, asks the app store whether an update is due.</summary>
        private static UpdateView AskForUpdate(string update)
        {
            HttpServer server = PointClientAtServer();
            // Update chooses the server's answer ("forced" or "optional"), and UpdateUrl is the
            // link the window opens. The server is stopped on return, but the window stays open in
            // the boot scene.
            server.Update = update;
            server.UpdateUrl = "http://127.0.0.1/fish-2.apk";
            server.Start();
            try
            {
                SceneManager.LoadScene("boot");
                Fixture.FramesUntil(() => UnityEngine.Object.FindObjectOfType<UpdateView>() != null);
                Assert.Equal("boot", ActiveScene());
                return UnityEngine.Object.FindObjectOfType<UpdateView>();
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void DueAppUpdateOpensTheWindowWhoseButtonsOpenTheStoreAndGoOnUnlessForced()
        {
            // OpenURL shows only in what it writes to the console, so Console.Out is captured here
            // and restored in finally.
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                UpdateView forced = AskForUpdate("forced");
                Assert.True(forced.isForce);
                forced.SendMessage("OnBtnUpdate");
                // After both buttons, the forced window is still alive (a destroyed Unity object
                // tests false), and the update button has written the store link.
                forced.SendMessage("OnBtnLater");
                Fixture.Frames(2);
                Assert.True(forced);
                Assert.Contains("OpenURL http://127.0.0.1/fish-2.apk", output.ToString());

                UpdateView optional = AskForUpdate("optional");
                Assert.False(optional.isForce);
                Assert.Equal("http://127.0.0.1/fish-2.apk", optional.updateUrl);
                // The later button of an optional update lets boot carry on to the login scene.
                optional.SendMessage("OnBtnLater");
                Fixture.FramesUntil(() => ActiveScene() == "login");
                Assert.Equal("login", ActiveScene());
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
