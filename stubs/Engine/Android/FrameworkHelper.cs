// Stand-in for the Android native SDK's entry class (com.talnotia.plugin.framework.FrameworkHelper),
// a plain sign-in, billing and real-name service. callSDKFunction takes a JSON command and answers
// as the native SDK does, by UnitySendMessage to Framework4Unity.OnJavaMessage with a JSON whose
// "cmd" names the event: guest, type and token login give a user id and token stable per device (an
// account login, per phone number, or the account the phone is bound to), with the accounts signed in on the device; payment answers
// unpaid (a payment made tells the game server, as the billing backend does: fish3d/api/pay/notify);
// the player is unverified until an identity is submitted, and the age comes from the ID
// number, which the real-name service tells the game server (fish3d/api/identity/notify): an
// unverified player or a minor may play an hour a day, then is limited (30003 unverified,
// 30004 minor); an account keeps the first identity accepted (a later one fails); its own real-name
// view (thirdExtend) is done once an identity is accepted; the accounts, their identities and phones
// and when each first played today are kept in the data folder; a phone verification code is always
// sent and binding succeeds, the account backend telling the game server (fish3d/api/phone/notify);
// an account's phone (signed in with or bound) comes with its login; deleting the account forgets it on the
// device and signs out, so that login type's next sign-in is a new account; a share is done (only a test's own call may make it
// fail); its exit dialog is confirmed at once. Commands it does
// not know get no answer. Client id and server URL come from the same settings as the client's;
// files are read from StreamingAssets/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.unity3d.player;
using UnityEngine;

namespace com.talnotia.plugin.framework
{
    public class FrameworkHelper
    {
        /// <summary>Not the SDK's: set by a test to have payments succeed.</summary>
        public static bool pays;
        /// <summary>Not the SDK's: cleared by a test to have shares fail.</summary>
        public static bool shares = true;
        /// <summary>Not the SDK's: the play time, in seconds, of an unverified player or a minor; a test may change it.</summary>
        public static int playAllowance = 3600;

        /// <summary>What the device keeps of its accounts, in the data folder.</summary>
        private class Device
        {
            public Dictionary<long, string> idCards { get; set; } = new Dictionary<long, string>();
            public Dictionary<long, string> mobiles { get; set; } = new Dictionary<long, string>();
            public Dictionary<long, DateTime> accounts { get; set; } = new Dictionary<long, DateTime>();
            public List<long> deleted { get; set; } = new List<long>();
        }

        private static bool initialized;
        private static long signedIn;
        private static readonly Device device = File.Exists(DeviceFile) ? JsonSerializer.Deserialize<Device>(File.ReadAllText(DeviceFile)) : new Device();
        private static readonly Dictionary<long, string> idCards = device.idCards;
        /// <summary>The accounts signed in on this device, and when each first played (today, once checked).</summary>
        private static readonly Dictionary<long, DateTime> accounts = device.accounts;

        private static string DeviceFile
        {
            get { return Path.Combine(Application.persistentDataPath, "sdk_accounts.json"); }
        }

        public static void callSDKFunction(string json)
        {
            JsonNode cmd = JsonNode.Parse(json);
            switch ((string)cmd["cmd"])
            {
                case "initSdk":
                    initialized = true;
                    break;
                case "loginByType":
                    string type = (string)cmd["loginType"];
                    string mobile = (string)cmd["mobile"];
                    // A phone bound to an account signs in to that account.
                    long bound = mobile != null ? device.mobiles.FirstOrDefault(pair => pair.Value == mobile).Key : 0;
                    long account = string.IsNullOrEmpty(type) ? 0 : bound != 0 ? bound : UserId(mobile != null ? "mobile:" + mobile : type);
                    if (account != 0 && mobile != null)
                    {
                        device.mobiles[account] = mobile;
                    }
                    Login(account);
                    break;
                case "loginByToken":
                    Login(FromToken((string)cmd["token"]));
                    break;
                case "ask_sdk_exit_ornot":
                    // The SDK's exit dialog, confirmed.
                    Answer(new JsonObject { ["cmd"] = "user_click_exit_in_sdk" });
                    break;
                case "shanyanLogin":
                    Answer(new JsonObject { ["cmd"] = "shanyan_login_failed" });
                    break;
                case "payDiamond":
                case "buyCoinDirect":
                    if (pays)
                    {
                        Notify("fish3d/api/pay/notify?orderId=" + Uri.EscapeDataString((string)cmd["prodOrderId"] ?? ""));
                    }
                    Answer(new JsonObject { ["cmd"] = pays ? "pay_success_ret" : "pay_failed_ret", ["prodOrderId"] = (string)cmd["prodOrderId"] });
                    break;
                case "CheckUserIdentify":
                    CheckUserIdentify((int)cmd["interval"]);
                    break;
                case "DoUserIdentify":
                    string idCard = (string)cmd["idCardNo"];
                    bool valid = signedIn != 0 && !idCards.ContainsKey(signedIn) && BirthDate(idCard) != null;
                    if (valid)
                    {
                        idCards[signedIn] = idCard;
                        Save();
                        Notify("fish3d/api/identity/notify?userId=" + signedIn + "&age=" + Age(BirthDate(idCard).Value));
                    }
                    Answer(new JsonObject { ["cmd"] = valid ? "do_useridentify_success" : "do_useridentify_failed" });
                    break;
                case "getV5LoginVerifyCode":
                    Answer(new JsonObject { ["cmd"] = "get_v5_login_verify_code_ret", ["code"] = 0 });
                    break;
                case "share":
                    Answer(new JsonObject { ["cmd"] = shares ? "weixin_share_success_ret" : "weixin_share_failed_ret" });
                    break;
                case "thirdExtend":
                    // The real-name service's own view: done once an identity is accepted.
                    bool done = idCards.ContainsKey(signedIn);
                    Answer(new JsonObject { ["cmd"] = done ? "third_extend_success_ret" : "third_extend_failed_ret", ["action"] = (string)cmd["param"]?["action"] });
                    break;
                case "binbSnid":
                    device.mobiles[signedIn] = (string)cmd["mobile"];
                    Save();
                    Notify("fish3d/api/phone/notify?userId=" + signedIn + "&mobile=" + Uri.EscapeDataString((string)cmd["mobile"]));
                    Answer(new JsonObject { ["cmd"] = "bind_sns_id_succ" });
                    break;
                case "DeleteAccount":
                    accounts.Remove((long)cmd["userId"]);
                    idCards.Remove((long)cmd["userId"]);
                    device.mobiles.Remove((long)cmd["userId"]);
                    device.deleted.Add((long)cmd["userId"]);
                    Save();
                    signedIn = 0;
                    Answer(new JsonObject { ["cmd"] = "login_out_ret" });
                    break;
            }
        }

        public static string getClientId()
        {
            string settings = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "settings.json"));
            return (string)JsonNode.Parse(settings)["clientId"];
        }

        public static string getServerUrl()
        {
            string url = Environment.GetEnvironmentVariable("FISH_SERVER_URL");
            return string.IsNullOrEmpty(url) ? "http://127.0.0.1:5080/" : url;
        }

        /// <summary>A file packaged in the app's assets, or null when there is none.</summary>
        public static byte[] getFileData(string path)
        {
            string file = Path.Combine(Application.streamingAssetsPath, path);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        public static string readTextFromClipboard()
        {
            return GUIUtility.systemCopyBuffer;
        }

        public static void writeTextToClipboard(string text)
        {
            GUIUtility.systemCopyBuffer = text;
        }

        private static int Age(DateTime birth)
        {
            int age = DateTime.Today.Year - birth.Year;
            return birth.AddYears(age) > DateTime.Today ? age - 1 : age;
        }

        /// <summary>Tells the game server's web API what a backend of the platform would (nothing when no server runs).</summary>
        private static void Notify(string path)
        {
            using System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();
            try
            {
                http.GetStringAsync(getServerUrl() + path).Wait();
            }
            catch (AggregateException)
            {
            }
        }

        private static void Answer(JsonObject message)
        {
            UnityPlayer.UnitySendMessage("Framework4Unity", "OnJavaMessage", message.ToJsonString());
        }

        /// <summary>The account of this device for a login type: an 8-digit id, a new one once the last was deleted.</summary>
        private static long UserId(string loginType)
        {
            long userId = 10000000 + BitConverter.ToUInt32(Hash(loginType), 0) % 90000000;
            return device.deleted.Contains(userId) ? UserId(loginType + "/") : userId;
        }

        private static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(DeviceFile, JsonSerializer.Serialize(device));
        }

        /// <summary>"id.signature", the signature binding the id to this device.</summary>
        private static string Token(long userId)
        {
            return userId + "." + Convert.ToHexString(Hash(userId.ToString()), 0, 8).ToLowerInvariant();
        }

        private static long FromToken(string token)
        {
            string[] parts = (token ?? "").Split('.');
            return long.TryParse(parts[0], out long userId) && Token(userId) == token ? userId : 0;
        }

        private static byte[] Hash(string text)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier + "/" + text));
        }

        private static void Login(long userId)
        {
            if (!initialized || userId == 0 || device.deleted.Contains(userId))
            {
                Answer(new JsonObject { ["cmd"] = "login_failed_ret" });
                return;
            }
            signedIn = userId;
            string token = Token(userId);
            if (!accounts.ContainsKey(userId))
            {
                accounts[userId] = DateTime.Now;
                Save();
            }
            JsonArray userList = new JsonArray();
            foreach (long account in accounts.Keys)
            {
                userList.Add(new JsonObject { ["userId"] = account, ["token"] = Token(account) });
            }
            Answer(new JsonObject
            {
                ["cmd"] = "login_success_ret",
                ["userId"] = userId,
                ["token"] = token,
                ["jwttoken"] = token,
                ["userPwd"] = "",
                ["mobile"] = device.mobiles.GetValueOrDefault(userId, ""),
                ["authorCode"] = "",
                ["userList"] = userList,
            });
        }

        /// <summary>
        /// The player's real-name state, to be checked again after interval seconds (five minutes
        /// when none is asked): an unverified player or a minor has what is left of the play
        /// allowance of the day, and once it is used up the login limit code.
        /// </summary>
        private static void CheckUserIdentify(int interval)
        {
            DateTime? birth = idCards.TryGetValue(signedIn, out string idCard) ? BirthDate(idCard) : null;
            int age = birth != null ? Age(birth.Value) : 0;
            bool limited = birth == null || age < 18;
            int remaining = 86400;
            if (limited)
            {
                DateTime start = accounts.TryGetValue(signedIn, out DateTime first) ? first : DateTime.Now;
                if (start < DateTime.Today)
                {
                    // A new day's allowance, from this first play of the day.
                    accounts[signedIn] = start = DateTime.Now;
                    Save();
                }
                remaining = Math.Max(0, playAllowance - (int)(DateTime.Now - start).TotalSeconds);
            }
            Answer(new JsonObject
            {
                ["cmd"] = "check_useridentify_success",
                ["verified"] = birth != null,
                ["age"] = age,
                ["remaining_time"] = remaining,
                ["nextCheckTime"] = interval > 0 ? interval : 300,
                ["login_limited_code"] = remaining > 0 ? 0 : birth == null ? 30003 : 30004,
                ["charge_limited_code"] = 0,
            });
        }

        /// <summary>The birth date in a 18-digit (yyyyMMdd) or 15-digit (yyMMdd) ID number.</summary>
        private static DateTime? BirthDate(string idCard)
        {
            string digits = idCard == null ? "" : idCard.Length == 18 ? idCard.Substring(6, 8) : idCard.Length == 15 ? "19" + idCard.Substring(6, 6) : "";
            return DateTime.TryParseExact(digits, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : null;
        }
    }
}
