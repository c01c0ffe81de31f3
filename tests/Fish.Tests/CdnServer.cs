/*
 * Serves fixed bodies over loopback HTTP on a background thread. The constructor picks a free
 * port, starts an HttpListener on it and starts Serve, which handles one request at a time until
 * the listener closes. Tests fill files per path before requesting and read the counts in hits
 * afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Fish.Tests
{
    /// <summary>
    /// A loopback HTTP server for tests: it answers each path it was given a body for, every other
    /// path with 404, and counts the requests per path.
    /// </summary>
    public sealed class CdnServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string url;
        public readonly ConcurrentDictionary<string, string> files = new ConcurrentDictionary<string, string>();
        public readonly ConcurrentDictionary<string, int> hits = new ConcurrentDictionary<string, int>();

        public CdnServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Port 0 lets the system choose a free port; the probe is stopped so that HttpListener
            // can bind it.
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Hits(string path)
        {
            return hits.TryGetValue(path, out int count) ? count : 0;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    // Every request is counted, including ones answered with 404.
                    hits.AddOrUpdate(path, 1, (key, count) => count + 1);
                    context.Response.StatusCode = files.TryGetValue(path, out string body) ? 200 : 404;
                    // For an absent path body is null, so a 404 carries "missing".
                    byte[] data = Encoding.UTF8.GetBytes(body ?? "missing");
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // Dispose closes the listener, which makes GetContext throw and ends the
                    // thread.
                    return;
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
