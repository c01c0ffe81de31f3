/*
 * Loads the client settings once, in the static constructor, which runs before any static field or
 * inst is first used. The server address comes first, because both CDN addresses are built from
 * it. The login fields are plain statics that other code sets and reads. inst hands out the one
 * persistent Global object.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The client's process-wide settings and login state, and the object that lives across
    /// scenes for components that must outlast one (downloads, Lua). What the SDK does not give
    /// comes from StreamingAssets/settings.json; the servers are found through FISH_SERVER_URL.
    /// </summary>
    public class Global : MonoBehaviour
    {
        private static Global instance;

        public static string clientId;
        public static string srvUrl;
        public static string sdkUrl;
        public static string cdnUrl1;
        public static string cdnUrl2;
        public static string cdnVer;
        public static string platform;
        public static string[] oldVersions;
        public static string displayVersion;
        public static int fishGameId;
        public static string loginTypeAuto;
        public static string loginTypeLeft;
        public static string loginTypeRight;
        public static string exitSdk;
        public static string realNameSdk;
        public static bool disableCSButton;
        public static string protocolUrl;
        public static string privacyUrl;

        public static string currentScene;
        public static string token;
        public static string jwttoken;
        public static string userPwd;
        public static string authorCode;
        public static JArray userList;
        public static bool verified;
        public static int nextCheckTime;
        public static int checkInterval;

        /// <summary>
        /// The read is synchronous. If the file is missing or its JSON is malformed, the exception
        /// comes out as a type initialization error, and the type then cannot be used.
        /// </summary>
        static Global()
        {
            JObject settings = JObject.Parse(File.ReadAllText(System.IO.Path.Combine(Application.streamingAssetsPath, "settings.json")));
            // When the variable is unset or empty, the local address below is used.
            srvUrl = System.Environment.GetEnvironmentVariable("FISH_SERVER_URL");
            if (string.IsNullOrEmpty(srvUrl))
            {
                srvUrl = "http://127.0.0.1:5080/";
            }
            clientId = (string)settings["clientId"];
            sdkUrl = (string)settings["sdkUrl"];
            // Both CDN addresses are prefixed with the adjusted server address, so they follow
            // whatever FISH_SERVER_URL selects.
            cdnUrl1 = Utils.AdjustUrl(srvUrl) + (string)settings["cdnPath1"];
            cdnUrl2 = Utils.AdjustUrl(srvUrl) + (string)settings["cdnPath2"];
            cdnVer = (string)settings["cdnVer"];
            platform = (string)settings["platform"];
            // A missing key makes each string field null. oldVersions, fishGameId and
            // disableCSButton need their keys present, or the constructor throws.
            oldVersions = settings["oldVersions"].ToObject<string[]>();
            displayVersion = (string)settings["displayVersion"];
            fishGameId = (int)settings["fishGameId"];
            loginTypeAuto = (string)settings["loginTypeAuto"];
            loginTypeLeft = (string)settings["loginTypeLeft"];
            loginTypeRight = (string)settings["loginTypeRight"];
            exitSdk = (string)settings["exitSdk"];
            realNameSdk = (string)settings["realNameSdk"];
            disableCSButton = (bool)settings["disableCSButton"];
            protocolUrl = (string)settings["protocolUrl"];
            privacyUrl = (string)settings["privacyUrl"];
        }

        /// <summary>The one Global object, made and kept across scenes on first use.</summary>
        public static Global inst
        {
            get
            {
                // After the Global object is destroyed, Unity's null check makes the next access
                // build a new one. Only an object made here is ever returned.
                if (instance == null)
                {
                    GameObject go = new GameObject("Global");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Global>();
                }
                return instance;
            }
        }
    }
}
