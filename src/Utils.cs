using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// Helpers shared across the client.
    /// </summary>
    public static class Utils
    {
        /// <summary>Server clock minus device clock, in milliseconds.</summary>
        private static long serverOffset;
        /// <summary>Server time, in seconds, at which the current table started.</summary>
        private static double tableStartTime;
        /// <summary>Colours of the graphics that SetGray greyed, for SetNormal to restore.</summary>
        private static readonly Dictionary<Graphic, Color> normalColors = new Dictionary<Graphic, Color>();

        /// <summary>The URL with a trailing slash, so paths can be appended to it.</summary>
        public static string AdjustUrl(string url)
        {
            return url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>
        /// GET on the main thread's player loop; timeout in seconds, as UnityWebRequest takes it.
        /// The callback gets 0 and the body, -1 and the error on a network error (timeouts
        /// included), or -2 and the error on an HTTP error status.
        /// </summary>
        public static void HttpGet(string url, int timeout, Action<int, string> callback)
        {
            Global.inst.StartCoroutine(Get(url, timeout, uwr =>
            {
                int code = Result(uwr);
                callback?.Invoke(code, code == 0 ? uwr.downloadHandler.text : uwr.error);
            }));
        }

        /// <summary>As HttpGet, with the timeout in milliseconds.</summary>
        public static void HttpGet2(string url, int timeoutMs, Action<int, string> callback)
        {
            HttpGet(url, (timeoutMs + 999) / 1000, callback);
        }

        /// <summary>Shows the image at url on img once it arrives, unless img is gone by then.</summary>
        public static void HttpImg(Image img, string url)
        {
            Global.inst.StartCoroutine(Get(url, 30, uwr =>
            {
                Texture2D tex = new Texture2D(2, 2);
                if (Result(uwr) == 0 && img && tex.LoadImage(uwr.downloadHandler.data))
                {
                    img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            }));
        }

        /// <summary>
        /// Saves the image at url as the picture the native share takes
        /// (persistentDataPath/beauty_share.png, see ShareMgr). The bytes are kept as they come: the
        /// stand-in engine has no image encoder.
        /// </summary>
        public static void HttpImgPngToNative(string url)
        {
            Global.inst.StartCoroutine(Get(url, 30, uwr =>
            {
                if (Result(uwr) == 0 && new Texture2D(2, 2).LoadImage(uwr.downloadHandler.data))
                {
                    File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "beauty_share.png"), uwr.downloadHandler.data);
                }
                else
                {
                    Debug.LogWarning("share image failed: " + url + " " + uwr.error);
                }
            }));
        }

        private static IEnumerator Get(string url, int timeout, Action<UnityWebRequest> done)
        {
            using (UnityWebRequest uwr = UnityWebRequest.Get(url))
            {
                uwr.timeout = timeout;
                yield return uwr.SendWebRequest();
                done(uwr);
            }
        }

        private static int Result(UnityWebRequest uwr)
        {
            return uwr.isNetworkError ? -1 : uwr.isHttpError ? -2 : 0;
        }

        /// <summary>"key=value&amp;..." in the dictionary's order, values URL-escaped.</summary>
        public static string GetUrlParams(IDictionary<string, string> parameters)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                if (sb.Length > 0)
                {
                    sb.Append('&');
                }
                sb.Append(pair.Key).Append('=').Append(Uri.EscapeDataString(pair.Value ?? ""));
            }
            return sb.ToString();
        }

        /// <summary>GetUrlParams followed by "&amp;code=" and the md5 (lower-case hex) of those parameters.</summary>
        public static string GetUrlParamsWithCode(IDictionary<string, string> parameters)
        {
            string query = GetUrlParams(parameters);
            string code = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(query))).ToLowerInvariant();
            return query + "&code=" + code;
        }

        /// <summary>Device clock in milliseconds, for measuring intervals.</summary>
        public static long Tick
        {
            get { return Environment.TickCount64; }
        }

        /// <summary>Device time as Unix seconds.</summary>
        public static long GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>Syncs the clock to the server's time, in seconds.</summary>
        public static void SetServerTime(double nowServerTime)
        {
            serverOffset = (long)(nowServerTime * 1000) - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>Syncs the clock and records when the table started (server seconds).</summary>
        public static void SetServerTime(double nowServerTime, double startTime)
        {
            SetServerTime(nowServerTime);
            tableStartTime = startTime;
        }

        /// <summary>Server time as Unix milliseconds.</summary>
        public static long GetServerNowTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + serverOffset;
        }

        /// <summary>
        /// Seconds of table time: from the table's start to now, or to frozenTime (server seconds)
        /// while the fish are frozen; 0 means not frozen.
        /// </summary>
        public static double GetServerTimeElapse(double frozenTime)
        {
            double now = frozenTime > 0 ? frozenTime : GetServerNowTime() * 0.001;
            return now - tableStartTime;
        }

        /// <summary>Local date and time of Unix seconds.</summary>
        public static DateTime Timestamp2Date(long timestamp)
        {
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
        }

        /// <summary>A date span of Unix seconds, e.g. "3月5日-3月12日".</summary>
        public static string Timestamp2Date(long start, long end)
        {
            DateTime s = Timestamp2Date(start);
            DateTime e = Timestamp2Date(end);
            return string.Format("{0}月{1}日-{2}月{3}日", s.Month, s.Day, e.Month, e.Day);
        }

        /// <summary>
        /// The number in at most width characters when it can be: in full, else in whole 万
        /// (ten thousands), else in whole 亿 (hundred millions). MoneyFormat(123456789, 7) is
        /// "12345万".
        /// </summary>
        public static string MoneyFormat(long number, int width = 10)
        {
            string s = number.ToString();
            if (s.Length <= width)
            {
                return s;
            }
            s = number / 10000 + "万";
            return s.Length <= width ? s : number / 100000000 + "亿";
        }

        /// <summary>Counts from 10000 up in 万 with up to two decimals, cut not rounded: 12345 is "1.23万".</summary>
        public static string AbbrWan(long number)
        {
            if (number < 10000)
            {
                return number.ToString();
            }
            return (Math.Floor(number / 100.0) / 100).ToString("0.##", CultureInfo.InvariantCulture) + "万";
        }

        /// <summary>A won amount with thousands separators, e.g. "1,234,567".</summary>
        public static string GetGainNumberString(long number)
        {
            return number.ToString("#,0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The name clipped to limit display columns (a character outside ASCII takes two),
        /// with "..." after a clipped name.
        /// </summary>
        public static string CheckUserNameLengthLimit(string name, int limit)
        {
            if (name == null)
            {
                return "";
            }
            int width = 0;
            for (int i = 0; i < name.Length; i++)
            {
                width += name[i] < 128 ? 1 : 2;
                if (width > limit)
                {
                    return name.Substring(0, i) + "...";
                }
            }
            return name;
        }

        /// <summary>A mainland mobile number: 11 digits starting 13-19.</summary>
        public static bool CheckPhoneNumberFormat(string phone)
        {
            return phone != null && Regex.IsMatch(phone, @"^1[3-9]\d{9}$");
        }

        /// <summary>An SMS code: 4 to 6 digits.</summary>
        public static bool CheckVerificationCodeFormat(string code)
        {
            return code != null && Regex.IsMatch(code, @"^\d{4,6}$");
        }

        /// <summary>A first-generation ID number: 15 digits, province, then a 19yyMMdd birth date.</summary>
        public static bool CheckIDCard15(string id)
        {
            return id != null && Regex.IsMatch(id, @"^\d{15}$") && CheckProvince(id) && CheckBirth("19" + id.Substring(6, 6));
        }

        /// <summary>
        /// A second-generation ID number: 17 digits (province, yyyyMMdd birth date, sequence) and
        /// the ISO 7064 MOD 11-2 check character (0-9 or X).
        /// </summary>
        public static bool CheckIDCard18(string id)
        {
            if (id == null || !Regex.IsMatch(id, @"^\d{17}[\dXx]$") || !CheckProvince(id) || !CheckBirth(id.Substring(6, 8)))
            {
                return false;
            }
            int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
            int sum = 0;
            for (int i = 0; i < 17; i++)
            {
                sum += (id[i] - '0') * weights[i];
            }
            return "10X98765432"[sum % 11] == char.ToUpperInvariant(id[17]);
        }

        private static bool CheckProvince(string id)
        {
            return Array.IndexOf(new[] { "11", "12", "13", "14", "15", "21", "22", "23", "31", "32", "33", "34", "35", "36", "37", "41", "42", "43", "44", "45", "46", "50", "51", "52", "53", "54", "61", "62", "63", "64", "65", "71", "81", "82" }, id.Substring(0, 2)) >= 0;
        }

        private static bool CheckBirth(string yyyyMMdd)
        {
            DateTime birth;
            return DateTime.TryParseExact(yyyyMMdd, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out birth)
                && birth.Year >= 1900 && birth <= DateTime.Today;
        }

        /// <summary>Tints an image or text grey, as a disabled control.</summary>
        public static void SetGray(this Graphic graphic)
        {
            if (!normalColors.ContainsKey(graphic))
            {
                normalColors[graphic] = graphic.color;
            }
            graphic.color = new Color(0.5f, 0.5f, 0.5f, graphic.color.a);
        }

        /// <summary>Gives a graphic greyed by SetGray its colour back.</summary>
        public static void SetNormal(this Graphic graphic)
        {
            Color color;
            if (normalColors.TryGetValue(graphic, out color))
            {
                graphic.color = color;
                normalColors.Remove(graphic);
            }
        }

        /// <summary>
        /// The four-digit art resource of a fish (the FishID numbers the effects match): a longer
        /// resource id is a variant of it and keeps its first four digits (150102 → 1501).
        /// </summary>
        public static int GetFishResId(int fishResId)
        {
            while (fishResId >= 10000)
            {
                fishResId /= 10;
            }
            return fishResId;
        }

        /// <summary>The item-table row of a reward name ("user:chip", "item:1023", ...), or null.</summary>
        public static Config.Item GetItem(string name)
        {
            return Config.GetItem(Config.GetItemId(name));
        }

        /// <summary>
        /// The avatar of a head URL (".../avatar/head_3.png" chosen in UserInfoHead): the sprite
        /// of that file name in the avatar atlas.
        /// </summary>
        public static Sprite GetHeadSprite(string headUrl)
        {
            return Asset.LoadSprite("atlas_head", System.IO.Path.GetFileNameWithoutExtension(headUrl ?? ""));
        }

        /// <summary>This device's id: made once and kept in the data folder.</summary>
        public static string GetDeviceUUID()
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, "device_uuid");
            if (!File.Exists(path))
            {
                File.WriteAllText(path, Guid.NewGuid().ToString("N"));
            }
            return File.ReadAllText(path).Trim();
        }

        /// <summary>Keeps v inside the box from min to max.</summary>
        public static void Clamp(ref Vector2 v, Vector2 min, Vector2 max)
        {
            v.x = Mathf.Clamp(v.x, min.x, max.x);
            v.y = Mathf.Clamp(v.y, min.y, max.y);
        }
    }
}
