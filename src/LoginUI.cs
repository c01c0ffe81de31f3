/*
 * Runs the login screen. It picks a sign-in method, passes it to an SDK, then gets a connection
 * address and opens the game socket. SDK and socket results come back as EventCenter events, which
 * are subscribed in Awake and removed in OnDestroy. A successful SDK login fills Me and Global,
 * saves the user id and token, and requests the connection; login_finish then loads the lobby
 * scene. Between runs, the PlayerPrefs keys last_login_type, disable_auto_login, login_userId,
 * login_token, userAgreePrivacy and privacy_version carry the chosen method, token and agreement
 * state.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Fish
{
    public class LoginUI : MonoBehaviour
    {
        public GameObject loginView;
        public GameObject startView;
        public GameObject accountPanel;
        public Text userText;
        public GameObject authenticationView;   // 认证界面

        public GameObject privacytipView;

        /// <summary>
        /// Toggled by OnPrivateCheckBoxClick. While it is false, the left, right, auto and play
        /// buttons only show the agreement message and start no login.
        /// </summary>
        public bool privacyCheckBox;    // 登录界面的勾选框

        public Text externalVersionText;

        public GameObject privacytipNormal;
        public GameObject privacytipUpdate;

        public LoginButtons loginButtons;

        /// <summary>
        /// Set false in Awake and true in OnDestroy. The getUserInfo callback in ShowStartView
        /// checks it, so a reply that arrives after destruction touches no UI.
        /// </summary>
        bool destroyed;
        /// <summary>
        /// Holds the agreement version fetched by CheckPrivacy until OnAgreeBtnClick writes it to
        /// PlayerPrefs.
        /// </summary>
        string privacy_version;

        /// <summary>The signed-in account, for LoadUserInfo's token login on a later start.</summary>
        void SaveUserInfo()
        {
            // PlayerPrefs stores only int, float and string values, so the user id is written
            // through an int cast.
            PlayerPrefs.SetInt("login_userId", (int)Me.userId);
            PlayerPrefs.SetString("login_token", Global.token);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Picks how to resume sign-in, and the first matching branch wins. Token login needs all
        /// of these: a positive saved id, a non-empty token, a listed type and auto login not
        /// disabled. Next, an account-type panel; then an SDK login by the saved type; then
        /// Global.loginTypeAuto. Example: last_login_type "weixin", login_userId 0 and
        /// disable_auto_login 0 fail the token test and are not tyAccount, so the result is
        /// loginByType("weixin").
        /// </summary>
        void LoadUserInfo() {
            string lastLoginType = PlayerPrefs.GetString("last_login_type", "");
            int lastUserId = PlayerPrefs.GetInt("login_userId", 0);
            string lastToken = PlayerPrefs.GetString("login_token", "");
            int disableAutoLogin = PlayerPrefs.GetInt("disable_auto_login", 0);

            // Only these saved types may use token login. Any other non-empty saved type skips to
            // the later branches.
            bool isSupportedType = "tyAccount".Equals(lastLoginType)
                    || "tyAccount.vcode".Equals(lastLoginType)
                    || "tyAccount.password".Equals(lastLoginType)
                    || "tyGuest".Equals(lastLoginType)
                    || "apple".Equals(lastLoginType)
                    || "weixin".Equals(lastLoginType)
                    || "shanyan".Equals(lastLoginType);
            Debug.Log($"xoxo lastLoginType={lastLoginType} disableAutoLogin={disableAutoLogin}");
            if (lastUserId > 0 && lastToken != null && lastToken.Length > 0 && isSupportedType && disableAutoLogin == 0) {
                Framework4Unity.Instance.sdkInterface.loginByToken(lastToken);
            }
            else {
                // This is tested before the disable flag, so a saved tyAccount type opens the
                // account panel even when auto login is disabled.
                if (lastLoginType != null && lastLoginType.StartsWith("tyAccount")) {
                    ShowAccountLogin();
                }
                else if (lastLoginType != null && lastLoginType.Length > 0 && disableAutoLogin == 0) {
                    BI.Inst.ReportBi(120011);
                    Framework4Unity.Instance.sdkInterface.loginByType(lastLoginType);
                }
                else {
                    // With no usable saved type, the configured automatic type decides. A shanyan
                    // login starts only once the SDK reports its pre-fetch complete; before that
                    // the account panel is shown.
                    if(Global.loginTypeAuto.StartsWith("tyAccount")) {
                        ShowAccountLogin();
                    }
                    else if(Global.loginTypeAuto.Equals("shanyan")) {
                        if(Framework4Unity.Instance.sdkInterface.ShanyanPregetComplete) {
                            BI.Inst.ReportBi(120011);
                            Framework4Unity.Instance.sdkInterface.loginByType("shanyan");
                        }
                        else {
                            ShowAccountLogin();
                        }
                    }    
                    else {
                        // ShowLoginView(true) also runs CheckAutoLogin, so a non-empty automatic
                        // type still starts a login from here.
                        ShowLoginView(disableAutoLogin == 0);
                    }
                }
            }
        }

        /// <summary>
        /// Runs before Start, so the handlers are attached before CheckAutoLogin starts any SDK
        /// login. Each Listen here has a matching Ignore with the same handler in OnDestroy.
        /// </summary>
        void Awake()
        {
            EventCenter.Listen("socket_connect_success", OnEvtConnectSuccess);
            EventCenter.Listen("socket_connect_failed", OnEvtConnectFailed);
            EventCenter.Listen("login_finish", OnEvtLoginFinish);
            
            EventCenter.Listen("login_success_ret", OnSdkLoginSuccess);
            EventCenter.Listen("login_failed_ret", OnSdkLoginFailed);
            EventCenter.Listen("login_cancel_ret", OnSdkLoginCancel);
            EventCenter.Listen("check_useridentify_success", OnSDKCheckUserIdentifySuccess);
            EventCenter.Listen("shanyan_show_code", OnShanyanShowCode);
            EventCenter.Listen("shanyan_show_fast", OnShanyanShowFast);
            EventCenter.Listen("shanyan_preget_complete", OnShanyanPregetComplete);
            EventCenter.Listen("shanyan_login_cancel", OnShanyanLoginCancel);
            EventCenter.Listen("shanyan_login_failed", OnShanyanLoginFailed);
            EventCenter.Listen("shanyan_show_failed", OnShanyanShowFailed);
            EventCenter.Listen("login_out_ret", OnSDKLogout);
            
            destroyed = false;
        }

        void OnDestroy()
        {
            EventCenter.Ignore("socket_connect_success", OnEvtConnectSuccess);
            EventCenter.Ignore("socket_connect_failed", OnEvtConnectFailed);
            EventCenter.Ignore("login_finish", OnEvtLoginFinish);

            EventCenter.Ignore("login_success_ret", OnSdkLoginSuccess);
            EventCenter.Ignore("login_failed_ret", OnSdkLoginFailed);
            EventCenter.Ignore("login_cancel_ret", OnSdkLoginCancel);
            EventCenter.Ignore("check_useridentify_success", OnSDKCheckUserIdentifySuccess);
            EventCenter.Ignore("shanyan_show_code", OnShanyanShowCode);
            EventCenter.Ignore("shanyan_show_fast", OnShanyanShowFast);
            EventCenter.Ignore("shanyan_show_failed", OnShanyanShowFailed);
            EventCenter.Ignore("shanyan_preget_complete", OnShanyanPregetComplete);
            EventCenter.Ignore("shanyan_login_cancel", OnShanyanLoginCancel);
            EventCenter.Ignore("shanyan_login_failed", OnShanyanLoginFailed);
            EventCenter.Ignore("login_out_ret", OnSDKLogout);
            
            destroyed = true;
        }

        void Start()
        {
            externalVersionText.text = Global.displayVersion;

            // Start begins with CheckAutoLogin, not LoadUserInfo. The saved-token path is reached
            // through OnAgreeBtnClick.
            CheckAutoLogin();      
        }

        /// <summary>
        /// Fetches the agreement version and both agreement URLs. A user who has never agreed sees
        /// the normal tip. A user whose stored version is non-empty and differs sees the update
        /// tip. Everyone else is accepted silently through OnAgreeBtnClick. Example: agreed 1,
        /// stored "2", server "3" gives the update tip; agreed 1 with nothing stored accepts at
        /// once and stores "3".
        /// </summary>
        void CheckPrivacy()
        {
            int userAgreePrivacy = PlayerPrefs.GetInt("userAgreePrivacy", 0);
            privacy_version = PlayerPrefs.GetString("privacy_version", "");

            // The timestamp makes each request URL different, so a cached reply is not reused.
            string timetag = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            Utils.HttpGet2($"https://downloads.example/agreement/version.json?t={timetag}",
            5000,
            (code, response) =>
            {
                if (code == 0) {
                    var obj = JObject.Parse(response);
                    string v = (string)obj["version"];
                    Global.protocolUrl = (string)obj["service_url"];
                    Global.privacyUrl = (string)obj["policy_url"];
                    if(userAgreePrivacy == 0) {
                        privacy_version = v;
                        privacytipView.SetActive(true);
                        privacytipNormal.SetActive(true);
                        privacytipUpdate.SetActive(false);
                    }
                    else {
                        if(privacy_version != null && privacy_version.Length > 0 && !privacy_version.Equals(v)) {
                            privacy_version = v;
                            privacytipView.SetActive(true);
                            privacytipNormal.SetActive(false);
                            privacytipUpdate.SetActive(true);
                        }  
                        else {
                            privacy_version = v;
                            OnAgreeBtnClick();
                        } 
                    }
                }
                else if(code == -1) {
                    CheckPrivacy();
                }
                else {
                    OnAgreeBtnClick();
                }
            });
        }

        /// <summary>
        /// An exact "tyAccount" opens the account panel. Any other type is saved, reported and
        /// passed to the SDK. The login buttons are hidden in both cases. OnLeftLoginBtn and
        /// OnAutoLoginBtn follow the same pattern with their own Global fields.
        /// </summary>
        public void OnRightLoginBtn()
        {
            if (privacyCheckBox)
            {
                if ("tyAccount".Equals(Global.loginTypeRight))
                {
                    ShowAccountLogin();
                }
                else
                {
                    SaveLoginType(Global.loginTypeRight);
                    BI.Inst.ReportBi(120011);
                    Framework4Unity.Instance.sdkInterface.loginByType(Global.loginTypeRight);
                }

                // 隐藏登录界面的按钮区域
                loginButtons.HideLoginButtons();
            }
            else
            {
                MessageBox.Inst.Show("请阅读并同意《用户协议》和《隐私政策》");
            }
        }

        /// <summary>
        /// Requests a connection straight away, with no privacy-box check and no SDK login first.
        /// </summary>
        public void Login()
        {
            SDK.GetConn(OnGetConnResponse);
        }

        /// <summary>
        /// The password form is chosen only when the last type was exactly tyAccount.password. Any
        /// other value, including an empty one, gets the code form.
        /// </summary>
        void ShowAccountLogin()
        {
            string lastLoginType = PlayerPrefs.GetString("last_login_type");

            if ("tyAccount.password".Equals(lastLoginType))
            {
                ShowPasswordLogin();
            }
            else if ("tyAccount.vcode".Equals(lastLoginType))
            {
                ShowCodeLogin();
            }
            else
            {
                ShowCodeLogin();
            }
        }

        /// <summary>
        /// The type is saved before the form opens, so ShowAccountLogin returns to this form later.
        /// SaveLoginType also clears disable_auto_login.
        /// </summary>
        void ShowPasswordLogin()
        {
            accountPanel.SetActive(true);
            SaveLoginType("tyAccount.password");
            accountPanel.GetComponent<LoginPanel>().ShowPasswordLogin();
        }

        /// <summary>
        /// Unlike the two forms beside it, this saves no login type.
        /// </summary>
        void ShowShanyanView()
        {
            accountPanel.SetActive(true);
            accountPanel.GetComponent<LoginPanel>().ShowShanyanView();
        }

        void ShowCodeLogin()
        {
            accountPanel.SetActive(true);
            SaveLoginType("tyAccount.vcode");
            accountPanel.GetComponent<LoginPanel>().OnVcodeBtnClick();
        }

        public void OnLeftLoginBtn()
        {
            if (privacyCheckBox)
            {
                if ("tyAccount".Equals(Global.loginTypeLeft))
                {
                    ShowAccountLogin();
                }
                else
                {
                    BI.Inst.ReportBi(120011);
                    SaveLoginType(Global.loginTypeLeft);
                    Framework4Unity.Instance.sdkInterface.loginByType(Global.loginTypeLeft);
                }

                loginButtons.HideLoginButtons();
            }
            else
            {
                MessageBox.Inst.Show("请阅读并同意《用户协议》和《隐私政策》");
            }
        }

        public void OnAutoLoginBtn()
        {
            if (privacyCheckBox)
            {
                if ("tyAccount".Equals(Global.loginTypeAuto))
                {
                    ShowAccountLogin();
                }
                else
                {
                    BI.Inst.ReportBi(120011);
                    SaveLoginType(Global.loginTypeAuto);
                    Framework4Unity.Instance.sdkInterface.loginByType(Global.loginTypeAuto);
                }

                loginButtons.HideLoginButtons();
            }
            else
            {
                MessageBox.Inst.Show("请阅读并同意《用户协议》和《隐私政策》");
            }
        }

        /// <summary>
        /// Opens the account list with no privacy-box check.
        /// </summary>
        public void OnChoiceAccount()
        {
            accountPanel.SetActive(true);
            accountPanel.GetComponent<LoginPanel>().ShowAccountList();
        }

        // 点击开始游戏
        public void OnBtnPlay()
        {
            Debug.Log("OnBtnPlay");
            if (privacyCheckBox)
            {
                BI.Inst.ReportBi(120021);
                // The connection request goes out before the loading scene starts; its reply is
                // handled in OnGetConnResponse.
                SDK.GetConn(OnGetConnResponse);
                SceneLoading.LoadScene(null);
            }
            else
            {
                MessageBox.Inst.Show("请阅读并同意《用户协议》和《隐私政策》");
            }
        }
        
        private void OnSDKLogout(object[] arr)
        {
            Debug.Log("xoxo OnSDKLogout");
            OnLogout();
        }
        
        /// <summary>
        /// arr[0] must be a JObject carrying the login fields. A mobile value that is not numeric
        /// leaves the number at 0. userList replaces the stored list only when present, so an
        /// earlier list stays otherwise. The id and token are saved before the connection is
        /// requested.
        /// </summary>
        void OnSdkLoginSuccess(params object[] arr)
        {
            BI.Inst.ReportBi(120012);
            Debug.Log("xoxo OnSdkLoginSuccess");
            var jobj = (JObject)arr[0];
            Me.userId = (int)jobj["userId"];
            Global.jwttoken = (string)jobj["jwttoken"];
            Global.userPwd = (string)jobj["userPwd"];

            long mobile = 0;
            long.TryParse(jobj["mobile"].ToString(), out mobile);
            Me.mobile = mobile;
            Global.token = (string)jobj["token"];
            Global.authorCode = (string)jobj["authorCode"];
            var userList = jobj["userList"];
            if(userList != null)
            {
                Global.userList = (JArray)userList;
            }
            SaveUserInfo();

            BI.Inst.ReportBi(120021);
            SDK.GetConn(OnGetConnResponse);
        }

        /// <summary>
        /// CheckAutoLogin starts the same SDK login again at once when Global.loginTypeAuto is
        /// non-empty and not tyAccount.
        /// </summary>
        void OnSdkLoginCancel(params object[] arr)
        {
            Debug.Log("xoxo OnSdkLoginCancel");
            CheckAutoLogin();
        }

        void OnSdkLoginFailed(params object[] arr)
        {
            Debug.Log("xoxo OnSdkLoginFailed");
            BI.Inst.ReportBi(120013);
            Debug.LogWarning("sdk login error");
            // Passing false keeps this failure from starting another automatic login.
            ShowLoginView(false);
        }

        /// <summary>
        /// The screen is reset only when startView is assigned. The shanyan or exact tyAccount
        /// automatic types rerun CheckAutoLogin; any other type just shows the buttons.
        /// </summary>
        public void OnLogout()
        {
            Me.ForceLogout();
            if (startView != null)
            {
                startView.SetActive(false);
                if(Global.loginTypeAuto.Equals("shanyan") 
                    || Global.loginTypeAuto.Equals("tyAccount")){
                    CheckAutoLogin();
                }
                else {
                    ShowLoginView(false);
                }
            }
        }

        public void OnCustomerClick()
        {
            Framework4Unity.Instance.sdkInterface.ShowElva("0", Me.vipLevel);
        }

        void ShowStartView()
        {
            loginView.SetActive(false);
            startView.SetActive(true);
            accountPanel.SetActive(false);

            // Shows a placeholder of the user id, an empty name and Lv1 until getUserInfo replies.
            userText.text = string.Format("{0} ({1}) Lv{2}",
                        Me.userId, "", 1);

            // 获取用户信息
            var par = new SortedDictionary<string, string>();
            par.Add("clientId", Global.clientId);
            par.Add("userId", Me.userId.ToString());
            par.Add("time", Utils.GetTimeStamp().ToString());
            par.Add("token", Global.token);
            string sign = Utils.GetUrlParamsWithCode(par);

            Utils.HttpGet2($"{Utils.AdjustUrl(Global.srvUrl)}fish3d/sales/getUserInfo?{sign}",
                5000,
                (code, response) =>
            {
                if (destroyed)
                {
                    return;
                }

                if(code == 0)
                {
                    // The reply carries its own code inside "result". Only a result code of 0
                    // fills the Me fields.
                    JObject obj = (JObject)JObject.Parse(response)["result"];
                    if(obj != null && (int)obj["code"] == 0)
                    {
                        Me.name = (string)obj["name"];
                        Me.level = (int)obj["level"];
                        Me.createTime = (string)obj["createTime"];
                        Me.vipLevel = (int)obj["vipLevel"];
                        if(userText.gameObject != null)
                            userText.text = string.Format("{0} ({1}) Lv{2}",
                                                Me.userId, Me.name, Me.level);

                        // ts.Days counts whole days, so an account created 6 days 23 hours ago
                        // gives 6 and still calls SetRangerAppLog(1).
                        DateTime createTime = DateTime.Parse(Me.createTime);
                        TimeSpan ts = DateTime.Now - createTime;
                        if(ts.Days < 7)
                        {
                            Debug.LogWarningFormat("create days {0}", ts.Days);
                            Framework4Unity.Instance.sdkInterface.SetRangerAppLog(1);
                        }
                    } 
                    else {
                        MessageTip.Inst.Show("获取用户信息失败，请稍后重试", 2);
                    }
                }
                else if(code == -2)
                {
                    MessageBox.Inst.Show("服务器正在维护中，请稍后再试");
                }
                else
                {
                    MessageBox.Inst.Show("网络异常，请稍后重试");
                }
            });
        }

        /// <summary>
        /// An exact "tyAccount" opens the password form. This differs from LoadUserInfo, which
        /// matches the prefix and opens by last type. Any other non-empty type is saved and sent to
        /// the SDK. Null or empty shows the buttons.
        /// </summary>
        void CheckAutoLogin() {
            Debug.Log("LoginByType auto=" + Global.loginTypeAuto);
            if ("tyAccount".Equals(Global.loginTypeAuto))
            {
                loginButtons.HideLoginButtons();
                ShowPasswordLogin();
            }
            else if (Global.loginTypeAuto != null && Global.loginTypeAuto.Length > 0)
            {
                loginButtons.HideLoginButtons();
                SaveLoginType(Global.loginTypeAuto);
                BI.Inst.ReportBi(120011);
                Framework4Unity.Instance.sdkInterface.loginByType(Global.loginTypeAuto);
            }
            else
            {
                loginButtons.ShowLoginButtons();
            }
        }

        /// <summary>
        /// Passing true runs CheckAutoLogin after the view is shown.
        /// </summary>
        void ShowLoginView(bool autoLogin)
        {
            Debug.LogWarningFormat("ShowLoginView {0}", autoLogin);
            loginButtons.ShowLoginButtons();
            loginView.SetActive(true);
            startView.SetActive(false);

            if (autoLogin)
            {
                CheckAutoLogin();
            }
        }

        /// <summary>
        /// A transport failure (code not 0) sends the user back to the login scene. A reply whose
        /// own code is missing or non-zero shows a server message. A success connects NetMonitor to
        /// the returned ip and port, then submits the push token.
        /// </summary>
        void OnGetConnResponse(int code, string json)
        {
            if (code != 0)
            {
                BI.Inst.ReportBi(120023);
                MessageBox.Inst.ShowWithDestroy(
                    () =>
                    {
                        SceneLoading.LoadScene("login");
                    },
                    "网络连接失败，请稍后重试",
                    () =>
                    {
                        SceneLoading.LoadScene("login");
                    });
                Debug.Log("get conn error");
                SceneLoading.LoadScene("login");
                return;
            }

            BI.Inst.ReportBi(120022);

            var ret = JObject.Parse(json);
            if (ret["code"] == null || (int)ret["code"] != 0)
            {
                string msg = "网络连接失败，请重新登录";
                // result is checked before error, so when both are present only result's Exception
                // text is shown. If neither supplies text, the default message stays.
                if (ret["result"] != null)
                {
                    var result = (JObject)ret["result"];
                    if (result["Exception"] != null) msg = (string)result["Exception"];
                }
                else if (ret["error"] != null)
                {
                    var error = (JObject)ret["error"];
                    if (error["info"] != null) msg = (string)error["info"];
                }
                MessageBox.Inst.ShowWithDestroy(
                    () =>
                    {
                        SceneLoading.LoadScene("login");
                    },
                    msg,
                    () =>
                    {
                        // This callback also clears the session through OnLogout before reloading
                        // login.
                        OnLogout();
                        SceneLoading.LoadScene("login");
                    });
                return;
            }

            string ip;
            int port;
            ip = (string)ret["ip"];
            port = (int)ret["port"];

            BI.Inst.ReportBi(120031);
            NetMonitor.Inst.Connect(ip, port);
            // 上报推送token
            Framework4Unity.Instance.sdkInterface.submitPushToken();
        }

        void OnEvtConnectSuccess(params object[] arr)
        {
            BI.Inst.ReportBi(120032);
        }

        void OnEvtConnectFailed(params object[] arr)
        {
            BI.Inst.ReportBi(120033);
            SceneLoading.LoadScene("login");
        }

        void OnEvtLoginFinish(params object[] arr)
        {
            BI.Inst.ReportBi(120051);
            // Game.Release runs before the lobby loads. Me.exp 0 uses the one-argument load; any
            // other value passes "lobby" as a second argument.
            Game.Release();
            Debug.LogWarningFormat("Login finish exp={0}", Me.exp);
            if (Me.exp == 0)
            {
                SceneLoading.LoadScene("lobby");
            }
            else
            {
                SceneLoading.LoadScene("lobby", "lobby");
            }
        }

        /// <summary>
        /// Starts the shanyan login only when agreement has already been stored as 1, hiding the
        /// account panel first.
        /// </summary>
        void OnShanyanPregetComplete(params object[] parms) {
            // 闪验预取完成时，如果已经同意了隐私协议则直接拉起免密登录界面
            int userAgreePrivacy = PlayerPrefs.GetInt("userAgreePrivacy", 0);
            if(userAgreePrivacy == 1) {
                BI.Inst.ReportBi(120011);
                accountPanel.SetActive(false);
                Framework4Unity.Instance.sdkInterface.loginByType("shanyan");  
            }
        }

        void OnShanyanShowCode(params object[] parms) {
            ShowCodeLogin();
        } 
        /// <summary>
        /// Saves tyGuest as the last type and logs in as a guest.
        /// </summary>
        void OnShanyanShowFast(params object[] parms) {
            SaveLoginType("tyGuest");
            BI.Inst.ReportBi(120011);
            Framework4Unity.Instance.sdkInterface.loginByType("tyGuest");
        }

        /// <summary>
        /// Every saved type turns auto login back on by writing disable_auto_login 0. Save writes
        /// the prefs to disk at once.
        /// </summary>
        void SaveLoginType(string loginType) {
            PlayerPrefs.SetString("last_login_type", loginType);
            PlayerPrefs.SetInt("disable_auto_login", 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Cancel goes back to CheckAutoLogin, a show failure to the account panel chosen by last
        /// type, and a login failure to the password form.
        /// </summary>
        void OnShanyanLoginCancel(params object[] parms) {
            CheckAutoLogin();
        }
        void OnShanyanShowFailed(params object[] parms) {
            ShowAccountLogin();
        }
        void OnShanyanLoginFailed(params object[] parms) {
            ShowPasswordLogin();
        }

        /// <summary>
        /// One callback quits the app. The other returns to the login view without starting an
        /// automatic login.
        /// </summary>
        public void OnDisagreeBtnClick()
        {
            MessageBox.Inst.Show(
                new MessageCallback(ExitGame),
                new MessageCallback(() => { ShowLoginView(false); }),
                "您是否要退出游戏？"
            );
        }
        /// <summary>
        /// Stores agreement and the version held in privacy_version, then hides the tip. A known
        /// user id (greater than 0) goes to the start view; otherwise LoadUserInfo decides how to
        /// sign in.
        /// </summary>
        public void OnAgreeBtnClick()
        {
            PlayerPrefs.SetInt("userAgreePrivacy", 1);
            PlayerPrefs.SetString("privacy_version", privacy_version);
            PlayerPrefs.Save(); // 立即写盘
            privacytipView.SetActive(false);

            if (Me.userId > 0)
            {
                ShowStartView();
            }
            else
            {
                LoadUserInfo();
            }
        }
        public void ExitGame()
        {
            Application.Quit();
        }

        public void OnUserProtocolBtnClick()
        {
            Popup.Show("ui_base", "user_protocol");
        }

        public void OnPrivacyBtnClick()
        {
            Popup.Show("ui_base", "privacy");
        }

        public void OnPrivateCheckBoxClick()
        {
            privacyCheckBox = !privacyCheckBox;
        }

        // 防沉迷
        private void OnSDKCheckUserIdentifySuccess(params object[] args)
        {
            MsgCheckIdentify msg = new MsgCheckIdentify((JObject)args[0]);
            Global.verified = msg.verified;
            // Time.time is truncated to whole seconds before the offset is added: Time.time 125.7
            // and nextCheckTime 300 give 425.
            Global.nextCheckTime = (int)Time.time + msg.nextCheckTime;
            Global.checkInterval = msg.nextCheckTime;
            Me.authenAge = msg.age;
            Me.authenLimit = msg.login_limited_code;
            
            Certificate.inst.SetLoginCertificationData(msg.remaining_time, msg.verified, msg.login_limited_code);
            // Any positive limit code opens the limit view.
            if (Me.authenLimit > 0)
            {
                ShowAuthenLimitView();
            }
        }

        /// <summary>
        /// 30003 shows one tips text and 30004 or 30005 another, both in the authentication popup,
        /// which gets its text only if it opened. Any other value shows a message box.
        /// </summary>
        public static void ShowAuthenLimitView()
        {
            if(Me.authenLimit == 30003) {
                string tips = "根据国家新闻出版署《关于防止未成年人沉迷网络游戏的通知》要求，对未完成实名认证的用户停止提供游戏服务，进行实名认证后即可正常游戏";
                Authentication dlg = Popup.Show<Authentication>("ui_base", "authentication");
                if(dlg != null)
                    dlg.tips = tips;
            } else if(Me.authenLimit == 30004 || Me.authenLimit == 30005) {
                string tips = "您近日游戏已达上限，根据国家新闻出版署《关于防止未成年人沉迷网络游戏的通知》要求，我们将我无法继续为您提供游戏服务";
                Authentication dlg = Popup.Show<Authentication>("ui_base", "authentication");
                if(dlg != null)
                    dlg.tips = tips;
            } else {
                MessageBox.Inst.Show("服务器维护中，已断开链接");
            }
        }
    }
}
