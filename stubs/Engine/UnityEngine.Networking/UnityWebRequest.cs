// Stand-in for UnityEngine.Networking: UnityWebRequest does real HTTP with HttpClient in the
// background; the main thread polls its operation (a coroutine can yield it). A
// DownloadHandlerFile writes the body to its file.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        public string url;
        public string method = "GET";
        /// <summary>Seconds; zero means no timeout.</summary>
        public int timeout;
        /// <summary>
        /// Every request starts with a buffer handler here; in Unity only Get and similar helpers
        /// attach one, and the plain constructor leaves downloadHandler null.
        /// </summary>
        public DownloadHandler downloadHandler = new DownloadHandlerBuffer();

        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            Task.Run(() => Run(operation));
            return operation;
        }

        private async Task Run(UnityWebRequestAsyncOperation operation)
        {
            using CancellationTokenSource cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            try
            {
                using HttpResponseMessage response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url), HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                responseCode = (long)response.StatusCode;
                long total = response.Content.Headers.ContentLength ?? -1;
                using Stream body = await response.Content.ReadAsStreamAsync(cancel.Token);
                using MemoryStream data = new MemoryStream();
                byte[] buffer = new byte[81920];
                int read;
                while ((read = await body.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                {
                    data.Write(buffer, 0, read);
                    if (total > 0)
                    {
                        operation.progress = (float)data.Length / total;
                    }
                }
                // Unity still passes the body of a 4xx or 5xx response to the download handler, so
                // downloadHandler.text holds the error page; here the body is dropped and the
                // handler aborted, which leaves data null for a buffer.
                if (responseCode >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    downloadHandler.Abort();
                }
                else
                {
                    downloadHandler.Receive(data.ToArray());
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : e.GetBaseException().Message;
                downloadHandler.Abort();
            }
            operation.progress = 1;
            operation.isDone = true;
        }

        /// <summary>
        /// Empty here; Unity's Dispose releases the request's native resources and disposes its
        /// handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private volatile bool done;
        private float fraction;

        public override bool isDone
        {
            get { return done; }
            internal set { done = value; }
        }

        public override float progress
        {
            get { return Volatile.Read(ref fraction); }
            internal set { Volatile.Write(ref fraction, value); }
        }
    }

    public abstract class DownloadHandler
    {
        protected byte[] received;

        public byte[] data
        {
            get { return received; }
        }

        public string text
        {
            get { return received == null ? null : System.Text.Encoding.UTF8.GetString(received); }
        }

        internal virtual void Receive(byte[] body)
        {
            received = body;
        }

        internal virtual void Abort()
        {
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;
        public bool removeFileOnAbort;

        public DownloadHandlerFile(string path)
        {
            this.path = path;
        }

        internal override void Receive(byte[] body)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, body);
        }

        internal override void Abort()
        {
            if (removeFileOnAbort && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
