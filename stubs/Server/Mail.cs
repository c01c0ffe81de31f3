// Stand-in of the game server's mailbox (message): each player's mails, the sign-up welcome first,
// kept in the user's state. The list answers them all; a mail read is marked read and the list
// answers again (message_read); receiving a mail's attachments gives them to the player, once,
// and tells them as gift items (message_receive); the mail's red dot (module tip "message") shows
// while a mail is unread or holds attachments.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public static class Mail
    {
        /// <summary>One mail; its attachments by name ("chip", "medal", "item:13106", ...), gone once received.</summary>
        public class Letter
        {
            public int Id;
            public string Title;
            public string Content;
            public long Time;
            public bool Read;
            public Dictionary<string, int> Rewards = new Dictionary<string, int>();
        }

        /// <summary>A new player's mails: the welcome, with gold and medals for the exchange shop.</summary>
        public static List<Letter> Welcome()
        {
            return new List<Letter>
            {
                new Letter
                {
                    Id = 1,
                    Title = "欢迎来到捕鱼大厅",
                    Content = "欢迎新渔友！送上金币和奖章，奖章可在兑换商城兑换好礼。",
                    Time = DateTimeOffset.Now.ToUnixTimeSeconds(),
                    Rewards = { ["chip"] = 5000, ["medal"] = 30 },
                },
            };
        }

        public static void Register(GameServer server)
        {
            server.On("message_list", (session, request) => session.Send("message_list", List(session.User)));
            server.On("message_read", (session, request) =>
            {
                Letter letter = Find(session.User, (int?)request["id"] ?? 0);
                if (letter != null)
                {
                    letter.Read = true;
                }
                session.Send("message_read", List(session.User));
                SendTip(session);
            });
            server.On("message_receive", Receive);
        }

        private static Letter Find(UserState user, int id)
        {
            lock (user.Mails)
            {
                return user.Mails.Find(letter => letter.Id == id);
            }
        }

        private static JsonObject List(UserState user)
        {
            JsonArray messages = new JsonArray();
            lock (user.Mails)
            {
                foreach (Letter letter in user.Mails)
                {
                    JsonObject rewards = new JsonObject();
                    foreach (KeyValuePair<string, int> reward in letter.Rewards)
                    {
                        rewards[reward.Key] = reward.Value;
                    }
                    messages.Add(new JsonObject
                    {
                        ["id"] = letter.Id,
                        ["title"] = letter.Title,
                        ["content"] = letter.Content,
                        ["time"] = letter.Time,
                        ["read"] = letter.Read,
                        ["rewards"] = rewards,
                    });
                }
            }
            return new JsonObject { ["messages"] = messages };
        }

        /// <summary>The mail's attachments go to the player; none when taken already.</summary>
        private static void Receive(Session session, JsonObject request)
        {
            UserState user = session.User;
            Letter letter = Find(user, (int?)request["id"] ?? 0);
            JsonArray gifts = new JsonArray();
            lock (user)
            {
                foreach (KeyValuePair<string, int> reward in letter?.Rewards ?? new Dictionary<string, int>())
                {
                    gifts.Add(new JsonObject { ["id"] = Give(user, reward.Key, reward.Value), ["count"] = reward.Value });
                }
                letter?.Rewards.Clear();
            }
            session.Send("message_receive", new JsonObject { ["msgGiftItems"] = gifts });
            SendTip(session);
        }

        /// <summary>The mail's red dot: 1 while a mail is unread or holds attachments.</summary>
        public static int Pending(UserState user)
        {
            lock (user.Mails)
            {
                return user.Mails.Exists(letter => !letter.Read || letter.Rewards.Count > 0) ? 1 : 0;
            }
        }

        private static void SendTip(Session session)
        {
            session.Send("module_tip_update", new JsonObject { ["modules"] = new JsonObject { ["message"] = Pending(session.User) } });
        }

        /// <summary>
        /// Gives the player that many of what the name says ("chip", "diamond", "medal", each also
        /// as "user:...", or "item:1" + the item id); the client's id of it (101, 102, 103, the item id).
        /// </summary>
        public static int Give(UserState user, string name, int count)
        {
            switch (name.Replace("user:", ""))
            {
                case "chip":
                    user.Gold += count;
                    return 101;
                case "diamond":
                    user.Diamond += count;
                    return 102;
                case "medal":
                    user.Medal += count;
                    return 103;
            }
            int item = int.Parse(name.Substring("item:1".Length));
            user.Items[item] = user.Items.GetValueOrDefault(item) + count;
            return item;
        }
    }
}
