using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Fish.Tests
{
    /// <summary>
    /// One game-server connection on a loopback port, for tests: NetCenter connects to it, and the
    /// test reads the lines the client sends and writes the lines the server would.
    /// </summary>
    public sealed class ServerLine : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private TcpClient client;
        private StreamReader reader;
        private StreamWriter writer;

        /// <summary>Connects NetCenter to a fresh server and returns once the client's login line is read.</summary>
        public JObject Connect()
        {
            Fixture.EmptyScene();
            listener.Start();
            NetCenter.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            client = listener.AcceptTcpClient();
            client.ReceiveTimeout = 5000;
            reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            JObject login = Read();
            Fixture.Frames(1);
            return login;
        }

        public JObject Read()
        {
            return JObject.Parse(reader.ReadLine());
        }

        public void Write(string line)
        {
            writer.WriteLine(line);
        }

        /// <summary>The server ends the connection.</summary>
        public void Drop()
        {
            client.Close();
        }

        public void Dispose()
        {
            NetCenter.Close();
            client?.Close();
            listener.Stop();
        }
    }
}
