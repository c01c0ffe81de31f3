// Stand-in of the game's socket server: TCP on 127.0.0.1, one JSON object per line each way. A
// request {"cmd", "action", ...} goes to the handler that a feature file registered for
// "cmd_action" (or "cmd" alone); Push sends a line to every client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace FishServer
{
    public class GameServer
    {
        public int Port { get; private set; }

        private readonly Dictionary<string, Action<Session, JsonObject>> handlers = new Dictionary<string, Action<Session, JsonObject>>();
        private readonly List<Session> sessions = new List<Session>();

        /// <summary>Raised when a client's connection has ended.</summary>
        public event Action<Session> Disconnected;
        /// <summary>Raised for each client a pushed message goes to, before it is sent, so a feature keeps what it started.</summary>
        public event Action<Session, JsonObject> Pushed;
        private TcpListener listener;

        public GameServer(int port)
        {
            Port = port;
            Login.Register(this);
            Lobby.Register(this);
            Table.Register(this);
            Skills.Register(this);
            Store.Register(this);
            Sign.Register(this);
            Achievements.Register(this);
            Bag.Register(this);
            Profile.Register(this);
            Wings.Register(this);
            Matches.Register(this);
            Activities.Register(this);
            ThreeDayGift.Register(this);
            Mail.Register(this);
            GiftCode.Register(this);
            Benefit.Register(this);
            MiniGame.Register(this);
            Forge.Register(this);
            Newbie.Register(this);
            BigMonster.Register(this);
            Ballinko.Register(this);
            Dole.Register(this);
            SpecialFish.Register(this);
        }

        /// <summary>Answers the requests of that name ("cmd_action", or "cmd" when they carry no action).</summary>
        public void On(string name, Action<Session, JsonObject> handler)
        {
            handlers[name] = handler;
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener?.Stop();
            DropAll();
        }

        /// <summary>Ends every client's connection.</summary>
        public void DropAll()
        {
            lock (sessions)
            {
                sessions.ForEach(s => s.Close());
            }
        }

        /// <summary>Sends that message to every connected client, each its own copy, which a feature may complete from that player's state.</summary>
        public void Push(JsonObject msg)
        {
            lock (sessions)
            {
                sessions.ForEach(s =>
                {
                    JsonObject copy = (JsonObject)msg.DeepClone();
                    Pushed?.Invoke(s, copy);
                    s.Send(copy);
                });
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Session session = new Session(client);
                lock (sessions)
                {
                    sessions.Add(session);
                }
                new Thread(() => Serve(session)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Session session)
        {
            try
            {
                string line;
                while ((line = session.Reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        Handle(session, JsonNode.Parse(line).AsObject());
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            lock (sessions)
            {
                sessions.Remove(session);
            }
            session.Close();
            Disconnected?.Invoke(session);
            Console.WriteLine("game: user {0} left", session.User?.UserId);
        }

        private void Handle(Session session, JsonObject request)
        {
            string cmd = (string)request["cmd"];
            string action = (string)request["action"];
            string name = action == null ? cmd : cmd + "_" + action;
            if (handlers.TryGetValue(name, out Action<Session, JsonObject> handler))
            {
                if (name != "heart_beat")
                {
                    Console.WriteLine("game: user {0} {1}", session.User?.UserId, name);
                }
                try
                {
                    handler(session, request);
                }
                catch (Exception e) when (!(e is IOException))
                {
                    Console.WriteLine("game: {0} failed: {1}", name, e.Message);
                }
            }
            else
            {
                Console.WriteLine("game: no answer to {0}", name);
            }
        }
    }

    /// <summary>One client's connection and the user it logged in as.</summary>
    public class Session
    {
        public readonly StreamReader Reader;
        private readonly TcpClient client;
        private readonly StreamWriter writer;

        public UserState User { get; set; }

        /// <summary>What each feature keeps for this connection, by its type.</summary>
        private readonly Dictionary<Type, object> kept = new Dictionary<Type, object>();

        public Session(TcpClient client)
        {
            this.client = client;
            Reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }

        /// <summary>Sends the message under that name: {"cmd": name, fields...}.</summary>
        public void Send(string name, JsonObject fields)
        {
            fields["cmd"] = name;
            Send(fields);
        }

        public void Send(JsonObject msg)
        {
            lock (writer)
            {
                try
                {
                    writer.WriteLine(msg.ToJsonString());
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    client.Close();
                }
            }
        }

        public void Close()
        {
            client.Close();
        }

        /// <summary>What a feature keeps for this connection: made on first use, gone with the connection.</summary>
        public T Kept<T>() where T : class, new()
        {
            lock (kept)
            {
                if (!kept.TryGetValue(typeof(T), out object state))
                {
                    kept[typeof(T)] = state = new T();
                }
                return (T)state;
            }
        }
    }
}
