// Stand-in of the game server's user store: one state per user id, kept while the server runs and
// shared by every feature file, which answers its requests from it and changes it.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace FishServer
{
    public class UserState
    {
        private static readonly Dictionary<int, UserState> users = new Dictionary<int, UserState>();

        public int UserId;
        /// <summary>When the player's account was made.</summary>
        public DateTime Created = DateTime.Now;
        public string Name;
        public int Sex;
        public int Level = 1;
        public int Exp;
        public int VipLevel;
        public int VipExp;
        public long Gold = 10000;
        public long Diamond = 100;
        public long Conch;
        /// <summary>The weapon (cannon level) id.</summary>
        public int Weapon = 2101;
        /// <summary>The cannon (its look).</summary>
        public int Cannon = 1;
        /// <summary>Whether the player holds the monthly membership.</summary>
        public bool MonthMember;
        /// <summary>The jackpot: the bosses caught towards a draw, and its pool.</summary>
        public int LotteryFish;
        public long LotteryPool;
        /// <summary>The day the player last signed in (the daily sign-in), or none.</summary>
        public DateTime LastSigned;
        /// <summary>The age the real-name check gave, 0 while unverified.</summary>
        public int Age;
        /// <summary>The phone bound to the account, or null.</summary>
        public string Mobile;
        /// <summary>When the player last logged in, and whether that was the day's first login (until its first lobby entry).</summary>
        public DateTime LastLogin;
        public bool FirstLoginOfDay;
        /// <summary>The connection the player last logged in on.</summary>
        public Session Session;
        /// <summary>What the player paid in money, when and how many yuan.</summary>
        public readonly List<(DateTime When, int Yuan)> Paid = new List<(DateTime, int)>();
        /// <summary>Whether the first charge was bought.</summary>
        public bool Penny;
        /// <summary>The monthly card's last day, and when its daily reward was last taken.</summary>
        public DateTime MemberUntil;
        public DateTime MemberClaimed;
        /// <summary>The gift store's packs bought, each with when.</summary>
        public readonly List<(string Pack, DateTime When)> PacksBought = new List<(string, DateTime)>();
        /// <summary>The times each gold or diamond product was bought.</summary>
        public readonly Dictionary<string, int> ProductsBought = new Dictionary<string, int>();
        /// <summary>The growth gift's levels: level 0 present once bought, 2 for a level claimed.</summary>
        public readonly Dictionary<int, int> GrowthLevels = new Dictionary<int, int>();
        /// <summary>The days signed in all (the sign-in window is the last thirty of them).</summary>
        public int SignDays;
        /// <summary>Whether the achievements are open to the player, those reached (told once) and those claimed, and the points won.</summary>
        public bool AchievementOpen;
        public readonly HashSet<int> AchievementsReached = new HashSet<int>();
        public readonly HashSet<int> AchievementsClaimed = new HashSet<int>();
        public int AchievementPoints;
        /// <summary>The head picture's address.</summary>
        public string Purl = "";
        /// <summary>Whether the free rename is used.</summary>
        public bool Renamed;
        /// <summary>Item expiries (seconds) by item id; an item not listed never expires.</summary>
        public readonly Dictionary<int, long> ItemExpires = new Dictionary<int, long>();
        /// <summary>The rare guns unlocked from the bag, with their tier (0, or 1 once raised).</summary>
        public readonly Dictionary<int, int> RareGuns = new Dictionary<int, int>();
        /// <summary>The wings owned with their expiry (seconds), and the wing worn (0: none).</summary>
        public readonly Dictionary<int, long> Wings = new Dictionary<int, long>();
        public int DressWing;
        /// <summary>The best arena score, each day's best, and the arena rewards won (day, rank, gold, whether claimed).</summary>
        public int ArenaTopScore;
        public readonly Dictionary<DateTime, int> ArenaScores = new Dictionary<DateTime, int>();
        /// <summary>The day the player last entered the arena.</summary>
        public DateTime ArenaEntered;
        public readonly List<(DateTime Day, int Rank, long Gold, bool Claimed)> ArenaRewards = new List<(DateTime, int, long, bool)>();
        /// <summary>The player's torpedoes, magic box draws, pearls, bankrupt gift and shares.</summary>
        public readonly Activities.Progress Activity = new Activities.Progress();
        /// <summary>The day the player signed up, and the days of the three-day gift claimed (0 the first).</summary>
        public readonly DateTime SignedUp = DateTime.Today;
        public readonly HashSet<int> GiftDaysClaimed = new HashSet<int>();
        /// <summary>The player's mails, the sign-up welcome first.</summary>
        public readonly List<Mail.Letter> Mails = Mail.Welcome();
        /// <summary>The gift codes redeemed.</summary>
        public readonly HashSet<string> CodesUsed = new HashSet<string>();
        /// <summary>The medals, which the exchange shop takes.</summary>
        public long Medal;
        /// <summary>Item counts by item id.</summary>
        public readonly Dictionary<int, int> Items = new Dictionary<int, int>();

        /// <summary>The state of that user, made on first use: a new player has a laser and a nuke.</summary>
        public static UserState Get(int userId)
        {
            lock (users)
            {
                if (!users.TryGetValue(userId, out UserState user))
                {
                    user = new UserState { UserId = userId, Name = "Guest" + userId };
                    user.Items[3106] = 1;
                    user.Items[3110] = 1;
                    users[userId] = user;
                }
                return user;
            }
        }

        /// <summary>Every user the server keeps.</summary>
        public static List<UserState> All()
        {
            lock (users)
            {
                return new List<UserState>(users.Values);
            }
        }

        /// <summary>The yuan paid this month.</summary>
        public int PaidThisMonth()
        {
            int yuan = 0;
            foreach (var paid in Paid)
            {
                if (paid.When.Year == DateTime.Now.Year && paid.When.Month == DateTime.Now.Month)
                {
                    yuan += paid.Yuan;
                }
            }
            return yuan;
        }

        public JsonObject ItemsJson()
        {
            JsonObject items = new JsonObject();
            foreach (KeyValuePair<int, int> item in Items)
            {
                items[item.Key.ToString()] = item.Value;
            }
            return items;
        }
    }
}
