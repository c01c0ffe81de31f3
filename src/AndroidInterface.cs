/*
 * Bridges game code to a native Android SDK layer through JNI. Most actions build a JObject whose
 * cmd field names the operation, and callSDKFunction or CallNativeCommand hands its JSON text to
 * the static callSDKFunction on the FrameworkHelper Java class. These sends return nothing;
 * replies handed to Framework4Unity.OnJavaMessage are raised as EventCenter events named by their
 * cmd. Queries such as GetClientId or GetDisplayMetrics instead call static Java getters and
 * return the value at once. The constructor sets up device info, AIhelpService and the SDK in a
 * fixed order, and subscribes to its events before sending the command whose reply it waits for.
 */
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

namespace Fish
{
    public class AndroidInterface : SDKInterface
    {
        private static AndroidInterface instance;
        /// <summary>
        /// The code only calls CallStatic on these objects, so they serve as handles to the Java
        /// classes whose static methods are invoked.
        /// </summary>
        private AndroidJavaObject frameworkHelper;
        private AndroidJavaObject sdkManager;

        public AndroidInterface()
        {
            // Each AndroidJavaObject constructor instantiates the named Java class; if that class
            // is absent from the Android build the constructor throws, and this interface cannot
            // be created.
            frameworkHelper = new AndroidJavaObject("com.talnotia.plugin.framework.FrameworkHelper");
            sdkManager = new AndroidJavaObject("com.talnotia.plugin.framework.SDKManager");


            // deviceInfo is the base-class field; on this platform only uuid gets a real value,
            // and the other fields stay empty strings.
            deviceInfo = new DeviceInfo();
            deviceInfo.idfa = "";
            deviceInfo.uuid = Utils.GetDeviceUUID();
            deviceInfo.phoneType = "";
            deviceInfo.mac = "";



            // AIhelpService is initialized before initSdk, so it is set up before any native
            // command goes out; Framework4Unity registers its initialization callback just before
            // constructing this class.
            AIhelpService.Instance.Initialize("YOUR_AIHELP_APP_KEY",
                                        "YOUR_AIHELP_DOMAIN",
                                        "YOUR_AIHELP_APP_ID");
            initSdk();

            // The listeners are registered before shanyanLoad is sent, so the
            // shanyan_preget_complete reply finds OnShanyanPregetComplete already subscribed.
            EventCenter.Listen("third_extend_success_ret", OnThirdExtendSuccess);
            EventCenter.Listen("third_extend_failed_ret", OnThirdExtendFailed);
            EventCenter.Listen("shanyan_preget_complete", OnShanyanPregetComplete);
            shanyanLoad();
        }

        override public void initSdk()
        {
            // Base setup runs first; then the native SDK receives initSdk with the login URL taken
            // from Global.sdkUrl.
            base.initSdk();

            JObject js = new JObject();
            js.Add(new JProperty("cmd", "initSdk"));
            js.Add(new JProperty("loginUrl", Global.sdkUrl));

            // isLightMode is sent as the string "true", not as a JSON boolean.
            js.Add(new JProperty("isLightMode", "true"));
            callSDKFunction(js);
        }

        /// <summary>
        /// Every JObject command passes through here: ToString serializes it to indented JSON text,
        /// which becomes the single string argument of the Java call.
        /// </summary>
        public void callSDKFunction(JObject json)
        {
            frameworkHelper.CallStatic("callSDKFunction", json.ToString());
        }

        /// <summary>
        /// Uses the same Java entry point as callSDKFunction but takes text the caller has already
        /// serialized; shareUrl and sharePic use it after calling ToString themselves.
        /// </summary>
        public override void CallNativeCommand(string data)
        {
            frameworkHelper.CallStatic("callSDKFunction", data);
        }

        public void login()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "login"));
            callSDKFunction(js);
        }

        /// <summary>
        /// The token is forwarded unchanged; a null token becomes a JSON null value rather than a
        /// missing key.
        /// </summary>
        public override void loginByToken(string token)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "loginByToken"));
            js.Add(new JProperty("token", token));
            callSDKFunction(js);
        }

        /// <summary>
        /// loginType must not be null, because Equals is called on it. The saved token is deleted
        /// and the new type recorded in PlayerPrefs before dispatch. For example, tyGuest goes to
        /// loginByGuest, which sends loginByType with tyGuest; shanyan goes to shanyanLogin; any
        /// other value is forwarded as loginType.
        /// </summary>
        public override void loginByType(string loginType)
        {
            PlayerPrefs.DeleteKey("lastLoginToken");
            PlayerPrefs.SetString("lastLoginType", loginType);
            if (loginType.Equals("tyGuest"))
            {
                loginByGuest();
            }else if (loginType.Equals("shanyan")){
                shanyanLogin();
            }
            else
            {
                JObject js = new JObject();
                js.Add(new JProperty("cmd", "loginByType"));
                js.Add(new JProperty("loginType", loginType));
                callSDKFunction(js);
            }
        }

        /// <summary>
        /// These getters are synchronous JNI calls. They wait for Java and return its value
        /// directly, unlike the command methods, whose results arrive later as events.
        /// </summary>
        public override string GetClientId()
        {
            return frameworkHelper.CallStatic<string>("getClientId");
        }
        public override string GetServerUrl()
        {
            return frameworkHelper.CallStatic<string>("getServerUrl");
        }
        public override string GetOriginalDeviceId()
        {
            return sdkManager.CallStatic<string>("getDeviceId");
        }
        public override string GetOaid()
        {
            return sdkManager.CallStatic<string>("getOaid");
        }

        public override string GetAdTraceNamespace()
        {
            return sdkManager.CallStatic<string>("getAdTraceNamespace");
        }

        public override string GetAdTraceAid()
        {
            return sdkManager.CallStatic<string>("getAdTraceAid");
        }

        /// <summary>
        /// The int is passed unchanged to the Java setter.
        /// </summary>
        public override void SetRangerAppLog(int enable)
        {
            sdkManager.CallStatic("setAppLogEnabled", enable);
        }

        public override void showLocalAccount()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "showLocalAccount"));
            callSDKFunction(js);
        }

        public override void getGameLoginType()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "getGameLoginType"));
            callSDKFunction(js);
        }

        /// <summary>
        /// Unlike getGameLoginType, which only sends a command and receives its answer as an event,
        /// this returns the Java string directly.
        /// </summary>
        public override string getLoginTypes()
        {
            return frameworkHelper.CallStatic<string>("getLoginTypes");
        }

        public string getTypeName(string typeName)
        {
            return sdkManager.CallStatic<string>("getTypeName", typeName);
        }

        public override void upgradeAccount()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "upgradeAccount"));
            callSDKFunction(js);
        }

        public void logoutAccountDefaultSDK(string sdkName)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "logoutAccountDefaultSDK"));
            callSDKFunction(js);
        }

        public void bindMobile()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "bindMobile"));
            callSDKFunction(js);
        }

        /// <summary>
        /// Only an sdk equal to weixin sends anything; any other value makes the call do nothing.
        /// The share command sent here carries just cmd and sdk, unlike shareUrl and sharePic.
        /// </summary>
        public void sdkShare(string cmd, string sdk)
        {

            if (sdk == "weixin")
            {
                JObject js = new JObject();
                js.Add(new JProperty("cmd", "share"));
                js.Add(new JProperty("sdk", sdk));
                callSDKFunction(js);
            }
        }

        /// <summary>
        /// All seven values become properties of one setUserInfo command; null arguments become
        /// JSON nulls rather than being left out.
        /// </summary>
        public void setUserInfo(string name, string address, string trueName, string phoneNumber, string idCardNo, string sex, string sdk)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "setUserInfo"));
            js.Add(new JProperty("name", name));
            js.Add(new JProperty("address", address));
            js.Add(new JProperty("phoneNumber", phoneNumber));
            js.Add(new JProperty("idCardNo", idCardNo));
            js.Add(new JProperty("sex", sex));
            js.Add(new JProperty("trueName", trueName));
            js.Add(new JProperty("sdk", sdk));
            callSDKFunction(js);
        }

        public void getUserInfo()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "getUserInfo"));
            callSDKFunction(js);
        }

        public override void getSnsInfo(string typeName)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "getSnsInfo"));
            js.Add(new JProperty("typeName", typeName));
            callSDKFunction(js);
        }

        public void bindBySnsId(string uid)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "bindBySnsId"));
            js.Add(new JProperty("uid", uid));
            callSDKFunction(js);
        }

        public void setPreHead(string head)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "setPreHead"));
            js.Add(new JProperty("url", head));
            callSDKFunction(js);
        }

        public void postLifePic()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "postLifePic"));
            callSDKFunction(js);
        }

        public void buy(string productId, string productName, string orderId, string extraParam)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "buy"));
            js.Add(new JProperty("productId", productId));
            js.Add(new JProperty("productName", productName));
            js.Add(new JProperty("orderId", orderId));
            js.Add(new JProperty("extraParam", extraParam));
            callSDKFunction(js);
        }

        /// <summary>
        /// Every field is sent as a string except typeExt and userId, which JProperty stores as
        /// JSON numbers; for example, userId 1024 goes out as 1024, not "1024".
        /// </summary>
        public override void payDiamond(string diamondId, string diamondCount, string diamondName, string diamondPrice, string appInfo, string prodOrderId, int typeExt, long userId)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "payDiamond"));
            js.Add(new JProperty("diamondId", diamondId));
            js.Add(new JProperty("diamondCount", diamondCount));
            js.Add(new JProperty("diamondName", diamondName));
            js.Add(new JProperty("diamondPrice", diamondPrice));
            js.Add(new JProperty("appInfo", appInfo));
            js.Add(new JProperty("prodOrderId", prodOrderId));
            js.Add(new JProperty("typeExt", typeExt));
            js.Add(new JProperty("userId", userId));
            callSDKFunction(js);
        }

        /// <summary>
        /// Same layout as payDiamond, with prod keys in place of diamond keys and cmd
        /// buyCoinDirect.
        /// </summary>
        public override void buyCoinDirect(string prodId, string prodName, string prodCount, string prodPrice, string appInfo, string prodOrderId, int typeExt, long userId)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "buyCoinDirect"));
            js.Add(new JProperty("prodId", prodId));
            js.Add(new JProperty("prodName", prodName));
            js.Add(new JProperty("prodCount", prodCount));
            js.Add(new JProperty("prodPrice", prodPrice));
            js.Add(new JProperty("appInfo", appInfo));
            js.Add(new JProperty("prodOrderId", prodOrderId));
            js.Add(new JProperty("typeExt", typeExt));
            js.Add(new JProperty("userId", userId));
            callSDKFunction(js);
        }

        /// <summary>
        /// Does not exit by itself: it only sends ask_sdk_exit_ornot together with the SDK name.
        /// </summary>
        public override void sdkExit(string sdkName)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "ask_sdk_exit_ornot"));
            js.Add(new JProperty("sdk", sdkName));
            callSDKFunction(js);
        }

        /// <summary>
        /// Builds the same message that loginByType sends for tyGuest but leaves PlayerPrefs alone,
        /// so direct callers skip the lastLoginToken and lastLoginType bookkeeping.
        /// </summary>
        public override void loginByGuest()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "loginByType"));
            js.Add(new JProperty("loginType", "tyGuest"));
            callSDKFunction(js);
        }

        public override bool isWXAppInstalled()
        {
            return frameworkHelper.CallStatic<bool>("isWXAppInstalled");
        }

        public void clickStat(string eventStr, string paramStr)
        {
        }

        /// <summary>
        /// A null url leaves the key out instead of sending null. type is fixed at "0" and
        /// shareType marks a link share; the text reaches the same Java method as every other
        /// command.
        /// </summary>
        public override void shareUrl(string title, string content, string url)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "share"));
            js.Add(new JProperty("title", title));
            js.Add(new JProperty("content", content));
            if (url != null)
            {
                js.Add(new JProperty("url", url));
            }
            js.Add(new JProperty("type", "0"));
            js.Add(new JProperty("shareType", "url"));
            CallNativeCommand(js.ToString());
        }

        /// <summary>
        /// Same shape as shareUrl, with a pic key and shareType pic; the full JSON is also written
        /// to the Unity log.
        /// </summary>
        public override void sharePic(string title, string content, string pic)
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "share"));
            js.Add(new JProperty("title", title));
            js.Add(new JProperty("content", content));
            if (pic != null)
            {
                js.Add(new JProperty("pic", pic));
            }
            js.Add(new JProperty("type", "0"));
            js.Add(new JProperty("shareType", "pic"));
            Debug.Log("************* sdkShare: " + js.ToString());
            CallNativeCommand(js.ToString());
        }

        /// <summary>
        /// The Java byte array for the given asset path is converted by JNI into a C# byte[].
        /// </summary>
        public override byte[] readAssetFile(string path)
        {
            return frameworkHelper.CallStatic<byte[]>("getFileData", path);
        }

        /// <summary>
        /// Width and height come from two separate JNI calls and become the float components of the
        /// Vector2; for example, 1080 and 2340 give (1080, 2340).
        /// </summary>
        public override Vector2 GetDisplayMetrics()
        {
            int width = frameworkHelper.CallStatic<int>("getDisplayWidth");
            int height = frameworkHelper.CallStatic<int>("getDisplayHeight");
            return new Vector2(width,height);
        }

		/// <summary>
		/// Private: only the constructor sends shanyanLoad, after the shanyan_preget_complete
		/// listener is in place.
		/// </summary>
		private void shanyanLoad()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "shanyanLoad"));
            callSDKFunction(js);
        }

        public override void shanyanLogin()
        {
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "shanyanLogin"));
            callSDKFunction(js);
        }
		
		/// <summary>
		/// The action ACTION_THIRD_SURVEY is nested in a param object under cmd thirdExtend. The
		/// reply handlers compare the action in their payload against this same value.
		/// </summary>
		public override void showSDKAuthView(string sdk)
        {
            JObject action = new JObject();
            action.Add(new JProperty("action", "ACTION_THIRD_SURVEY"));
            JObject js = new JObject();
            js.Add(new JProperty("cmd", "thirdExtend"));
            js.Add(new JProperty("sdk", sdk));
            js.Add(new JProperty("param", action));
            callSDKFunction(js);
        }

        /// <summary>
        /// parms[0] is the JObject passed by EventCenter.Trigger in Framework4Unity, and it must
        /// carry an action field: a missing field makes the indexer return null and ToString throw.
        /// Only ACTION_THIRD_SURVEY results show the message box confirming real-name verification.
        /// </summary>
        public void OnThirdExtendSuccess(params object[] parms) {
            if(((JObject)parms[0])["action"].ToString().Equals("ACTION_THIRD_SURVEY")) {
                MessageBox.Inst.Show("恭喜您完成了实名认证");
            }
        }

        public void OnThirdExtendFailed(params object[] parms) {
            if (((JObject)parms[0])["action"].ToString().Equals("ACTION_THIRD_SURVEY")) {
            }
        }
        /// <summary>
        /// Sets the base-class flag once the preget has completed; nothing here resets it.
        /// </summary>
        private void OnShanyanPregetComplete(params object[] parms) {
            ShanyanPregetComplete = true;
        }
        /// <summary>
        /// Clipboard access is a direct JNI call; the read returns whatever string Java gives back.
        /// </summary>
        public override string ReadClipboard()
        {
            return frameworkHelper.CallStatic<string>("readTextFromClipboard");
        }

        public override void WriteClipboard(string text)
        {
            frameworkHelper.CallStatic("writeTextToClipboard", text);
        }
    }
}
