using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Fish.Tests
{
    public class UtilsTests
    {
        /// <summary>A loopback HTTP server that answers every GET with one status and body, and counts the requests.</summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly string url;
            public int hits;

            public Server(int status, string body)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener.Prefixes.Add(url);
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        try
                        {
                            HttpListenerContext context = listener.GetContext();
                            Interlocked.Increment(ref hits);
                            byte[] data = Encoding.UTF8.GetBytes(body);
                            context.Response.StatusCode = status;
                            context.Response.OutputStream.Write(data, 0, data.Length);
                            context.Response.Close();
                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                listener.Close();
            }
        }

        [Fact]
        public void SyncFallsBackToTheBackupCdnAndSavesTheFile()
        {
            Fixture.EmptyScene();
            using (Server broken = new Server(404, "missing"))
            using (Server backup = new Server(200, "bundle data"))
            {
                Global.cdnUrl1 = broken.url;
                Global.cdnUrl2 = backup.url;
                string name = "utils_test_" + Guid.NewGuid().ToString("N") + ".txt";
                string path = Path.Combine(Application.persistentDataPath, Global.cdnVer, name);
                List<string> finished = new List<string>();

                SyncOne.Sync(name, null, (file, success) => finished.Add(file + ":" + success));
                Fixture.FramesUntil(() => finished.Count > 0);

                Assert.Equal(new[] { name + ":True" }, finished);
                Assert.Equal(2, broken.hits);
                Assert.Equal(1, backup.hits);
                Assert.Equal("bundle data", File.ReadAllText(path));
                File.Delete(path);
            }
        }

        [Fact]
        public void HttpGetGivesTheBodyOrTheErrorCode()
        {
            Fixture.EmptyScene();
            using (Server broken = new Server(404, "missing"))
            using (Server ok = new Server(200, "{\"code\":0}"))
            {
                List<string> results = new List<string>();
                Utils.HttpGet2(ok.url + "status.txt", 5000, (code, text) => results.Add(code + " " + text));
                Utils.HttpGet(broken.url + "status.txt", 5, (code, text) => results.Add(code.ToString()));
                Utils.HttpGet2("http://127.0.0.1:1/", 5000, (code, text) => results.Add(code.ToString()));
                Fixture.FramesUntil(() => results.Count == 3);

                results.Sort(StringComparer.Ordinal);
                Assert.Equal(new[] { "-1", "-2", "0 {\"code\":0}" }, results);
            }
        }

        [Fact]
        public void SignUpAndRealNameFormatChecks()
        {
            Assert.True(Utils.CheckIDCard18("11010519491231002X"));
            Assert.True(Utils.CheckIDCard18("11010519491231002x"));
            Assert.True(Utils.CheckIDCard18("440301200002291237"));
            Assert.False(Utils.CheckIDCard18("110105194912310021"));  // wrong check digit
            Assert.False(Utils.CheckIDCard18("440301200102291234"));  // no 29 February in 2001
            Assert.False(Utils.CheckIDCard18("990105194912310023"));  // no such province
            Assert.False(Utils.CheckIDCard18("11010519491231002"));
            Assert.True(Utils.CheckIDCard15("110105491231002"));
            Assert.False(Utils.CheckIDCard15("110105491331002"));
            Assert.False(Utils.CheckIDCard15("11010549123100X"));

            Assert.True(Utils.CheckPhoneNumberFormat("13812345678"));
            Assert.False(Utils.CheckPhoneNumberFormat("12812345678"));
            Assert.False(Utils.CheckPhoneNumberFormat("1381234567"));
            Assert.False(Utils.CheckPhoneNumberFormat("138123456789"));
            Assert.True(Utils.CheckVerificationCodeFormat("123456"));
            Assert.False(Utils.CheckVerificationCodeFormat("12a456"));
        }
    }
}
