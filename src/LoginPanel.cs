using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The account login panel of the login scene, one page shown at a time: password login
    /// (phone and password), code login (phone and an SMS code sent on request), one-tap phone
    /// login, and the list of the accounts the last sign-in returned (Global.userList), one of
    /// which is picked to sign in with. Each login goes to the native SDK, which answers
    /// login_success_ret or login_failed_ret as for any other login type.
    /// </summary>
    public class LoginPanel : MonoBehaviour
    {
        public GameObject passwordView;
        public GameObject vcodeView;
        public GameObject shanyanView;
        public GameObject accountListView;

        public InputField passwordMobile;
        public InputField password;
        public InputField vcodeMobile;
        public InputField vcode;

        /// <summary>Where the account list's items go.</summary>
        public Transform accountList;

        public void ShowPasswordLogin()
        {
            ShowView(passwordView);
        }

        public void ShowShanyanView()
        {
            ShowView(shanyanView);
        }

        /// <summary>The code login page (also its tab button).</summary>
        public void OnVcodeBtnClick()
        {
            ShowView(vcodeView);
        }

        /// <summary>The password login page's tab button.</summary>
        public void OnPasswordBtnClick()
        {
            ShowView(passwordView);
        }

        /// <summary>
        /// Each entry of Global.userList is an account as a sign-in gives it (userId, token, and
        /// its name when it has one); picking one signs in with its token.
        /// </summary>
        public void ShowAccountList()
        {
            ShowView(accountListView);
            for (int i = accountList.childCount - 1; i >= 0; i--)
            {
                Destroy(accountList.GetChild(i).gameObject);
            }
            if (Global.userList == null)
            {
                return;
            }
            foreach (JToken account in Global.userList)
            {
                GameObject item = Asset.LoadPrefab(accountList, "ui_login", "account_item");
                string name = (string)account["name"];
                item.transform.Find("text").GetComponent<Text>().text = string.IsNullOrEmpty(name)
                    ? account["userId"].ToString()
                    : string.Format("{0} ({1})", account["userId"], name);
                string token = (string)account["token"];
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    BI.Inst.ReportBi(120011);
                    Framework4Unity.Instance.sdkInterface.loginByToken(token);
                });
            }
        }

        public void OnSendVcodeBtnClick()
        {
            if (!Utils.CheckPhoneNumberFormat(vcodeMobile.text))
            {
                MessageTip.Inst.Show("请输入正确的手机号码", 2f);
                return;
            }
            Framework4Unity.Instance.sdkInterface.getV5LoginVerifyCode(vcodeMobile.text, code =>
            {
                MessageTip.Inst.Show(code == 0 ? "验证码已发送" : "验证码发送失败，请稍后重试", 2f);
            });
        }

        public void OnPasswordLoginBtnClick()
        {
            if (!Utils.CheckPhoneNumberFormat(passwordMobile.text) || password.text.Length == 0)
            {
                MessageTip.Inst.Show("请输入正确的手机号码和密码", 2f);
                return;
            }
            Login("tyAccount.password", new JObject { ["mobile"] = passwordMobile.text, ["password"] = password.text });
        }

        public void OnVcodeLoginBtnClick()
        {
            if (!Utils.CheckPhoneNumberFormat(vcodeMobile.text) || !Utils.CheckVerificationCodeFormat(vcode.text))
            {
                MessageTip.Inst.Show("手机号验证码错误", 2f);
                return;
            }
            Login("tyAccount.vcode", new JObject { ["mobile"] = vcodeMobile.text, ["verifyCode"] = vcode.text });
        }

        public void OnShanyanLoginBtnClick()
        {
            BI.Inst.ReportBi(120011);
            Framework4Unity.Instance.sdkInterface.shanyanLogin();
        }

        private void ShowView(GameObject view)
        {
            passwordView.SetActive(view == passwordView);
            vcodeView.SetActive(view == vcodeView);
            shanyanView.SetActive(view == shanyanView);
            accountListView.SetActive(view == accountListView);
        }

        /// <summary>A login of that account type with its credentials, saved as the last type used.</summary>
        private void Login(string loginType, JObject credentials)
        {
            PlayerPrefs.SetString("last_login_type", loginType);
            PlayerPrefs.SetInt("disable_auto_login", 0);
            PlayerPrefs.Save();
            BI.Inst.ReportBi(120011);
            credentials["cmd"] = "loginByType";
            credentials["loginType"] = loginType;
            Framework4Unity.Instance.sdkInterface.CallNativeCommand(credentials.ToString());
        }
    }
}
