using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The game-server connection: TCP, one JSON object per line each way. A background thread
    /// reads; each frame the messages read are delivered on the main thread to the listeners of
    /// their name ("cmd"), as the message class the listeners cast to. Connection changes are
    /// raised as EventCenter events (socket_connect_success/_failed/_finish/_error,
    /// socket_recv_heartbeat on heart_beat); a drop is delivered to the listeners of
    /// "socket_closed".
    /// </summary>
    public class NetCenter : MonoBehaviour
    {
        /// <summary>Each message name the client listens for and the class its listeners read.</summary>
        private static readonly Dictionary<string, Type> messageTypes = new Dictionary<string, Type>
        {
        };

        private static readonly Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();
        private static readonly Dictionary<string, List<Action<string, object>>> csListeners = new Dictionary<string, List<Action<string, object>>>();
        /// <summary>What the reader thread hands to the main thread: a message, or an event name.</summary>
        private static readonly ConcurrentQueue<object> inbox = new ConcurrentQueue<object>();
        private static NetCenter pump;
        private static TcpClient client;
        private static StreamWriter writer;
        /// <summary>Raised by Connect and Close, so a closed connection's thread hands on nothing more.</summary>
        private static int generation;

        public static void Listen(string cmd, Action<object> func)
        {
            EventCenter.Add(listeners, cmd, func);
        }

        public static void Ignore(string cmd, Action<object> func)
        {
            EventCenter.Remove(listeners, cmd, func);
        }

        public static void ListenCS(string cmd, Action<string, object> func)
        {
            EventCenter.Add(csListeners, cmd, func);
        }

        public static void IgnoreCS(string cmd, Action<string, object> func)
        {
            EventCenter.Remove(csListeners, cmd, func);
        }

        /// <summary>
        /// Connects in the background; once connected, sends the login message and raises
        /// socket_connect_success, then socket_connect_finish; or raises socket_connect_failed.
        /// </summary>
        public static void Connect(string host, int port)
        {
            Close();
            if (pump == null)
            {
                GameObject go = new GameObject("NetCenter");
                DontDestroyOnLoad(go);
                pump = go.AddComponent<NetCenter>();
            }
            int connection = generation;
            TcpClient tcp = new TcpClient();
            client = tcp;
            new Thread(() => Run(tcp, host, port, connection)) { IsBackground = true }.Start();
        }

        private static void Run(TcpClient tcp, string host, int port, int connection)
        {
            try
            {
                tcp.Connect(host, port);
            }
            catch (Exception e)
            {
                Debug.LogWarning("NetCenter connect failed: " + e.Message);
                Hand(connection, "socket_connect_failed");
                return;
            }
            StreamWriter output = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            lock (inbox)
            {
                if (connection != generation)
                {
                    tcp.Close();
                    return;
                }
                writer = output;
            }
            Send(LoginMessage());
            Hand(connection, "socket_connect_success");
            Hand(connection, "socket_connect_finish");
            try
            {
                StreamReader input = new StreamReader(tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        Hand(connection, JObject.Parse(line));
                    }
                }
                Drop(connection, new JObject { ["cmd"] = "socket_closed" });
            }
            catch (Exception e)
            {
                Debug.LogWarning("NetCenter read failed: " + e.Message);
                Drop(connection, "socket_connect_error");
            }
        }

        /// <summary>The connection is gone: nothing more is sent on it, and the main thread hears why.</summary>
        private static void Drop(int connection, object why)
        {
            lock (inbox)
            {
                if (connection == generation)
                {
                    writer = null;
                    inbox.Enqueue(why);
                }
            }
        }

        private static JObject LoginMessage()
        {
            JObject login = new JObject();
            login["cmd"] = "bind_user";
            login["userId"] = Me.userId;
            login["gameId"] = Global.fishGameId;
            login["clientId"] = Global.clientId;
            login["token"] = Global.token;
            return login;
        }

        private static void Hand(int connection, object item)
        {
            lock (inbox)
            {
                if (connection == generation)
                {
                    inbox.Enqueue(item);
                }
            }
        }

        /// <summary>Writes the message as one line; nothing is sent while not connected.</summary>
        public static void Send(JObject msg)
        {
            lock (inbox)
            {
                if (writer == null)
                {
                    Debug.LogWarning("NetCenter not connected, dropped " + msg.ToString(Formatting.None));
                    return;
                }
                try
                {
                    writer.WriteLine(msg.ToString(Formatting.None));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("NetCenter send failed: " + e.Message);
                    writer = null;
                    inbox.Enqueue("socket_connect_error");
                }
            }
        }

        /// <summary>Closes the connection; what it had read and not yet delivered is dropped.</summary>
        public static void Close()
        {
            lock (inbox)
            {
                generation++;
                writer = null;
                client?.Close();
                client = null;
            }
            Clear();
        }

        /// <summary>Drops the messages read and not yet delivered.</summary>
        public static void Clear()
        {
            while (inbox.TryDequeue(out object _))
            {
            }
        }

        /// <summary>Asks the server to check a shot at (x, y), given as fractions of the screen.</summary>
        public static void FireVerify(long userId, int tableId, int seatId, int weaponId, float x, float y, int fireId)
        {
            JObject msg = TableMessage("fire", userId, tableId, seatId);
            msg["wpId"] = weaponId;
            msg["x"] = x;
            msg["y"] = y;
            msg["fireId"] = fireId;
            Send(msg);
        }

        /// <summary>Asks the server whether a bullet hitting a fish at (x, y) caught it.</summary>
        public static void CatchVerify(long userId, int tableId, int seatId, int bulletId, int weaponId, int fishId, float x, float y)
        {
            JObject msg = TableMessage("catch", userId, tableId, seatId);
            msg["bulletId"] = bulletId;
            msg["wpId"] = weaponId;
            msg["fishId"] = fishId;
            msg["x"] = x;
            msg["y"] = y;
            Send(msg);
        }

        private static JObject TableMessage(string action, long userId, int tableId, int seatId)
        {
            JObject msg = new JObject();
            msg["cmd"] = "table_call";
            msg["action"] = action;
            msg["userId"] = userId;
            msg["gameId"] = Global.fishGameId;
            msg["roomId"] = Game.roomId;
            msg["tableId"] = tableId;
            msg["seatId"] = seatId;
            return msg;
        }

        private void Update()
        {
            while (inbox.TryDequeue(out object item))
            {
                if (item is string evt)
                {
                    EventCenter.Trigger(evt);
                }
                else
                {
                    Deliver((JObject)item);
                }
            }
        }

        /// <summary>Hands the message to the listeners of its name, as the class they read.</summary>
        private static void Deliver(JObject jobj)
        {
            string cmd = (string)jobj["cmd"];
            if (cmd == "heart_beat")
            {
                EventCenter.Trigger("socket_recv_heartbeat");
            }
            bool heard = listeners.TryGetValue(cmd, out List<Action<object>> list) && list.Count > 0;
            bool csHeard = csListeners.TryGetValue(cmd, out List<Action<string, object>> csList) && csList.Count > 0;
            if (!heard && !csHeard)
            {
                return;
            }
            object msg = jobj;
            if (messageTypes.TryGetValue(cmd, out Type type) && type != typeof(JObject))
            {
                msg = jobj.ToObject(type);
            }
            if (heard)
            {
                EventCenter.Call(list, func => func(msg));
            }
            if (csHeard)
            {
                EventCenter.Call(csList, func => func(cmd, msg));
            }
        }
    }
}
