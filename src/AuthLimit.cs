/*
 * Shows one of three limit notices by making exactly one of the three assigned panels active, and
 * handles the notice's buttons. The buttons can load the login prefab and log in, open the
 * authentication popup, or close the network connection and return to the login scene. The two
 * buttons that continue onward destroy the notice first, while the exit button leaves it for the
 * scene load to replace.
 */
using UnityEngine;

namespace Fish
{
    public class AuthLimit : MonoBehaviour
    {
        public GameObject gameLimit;
        public GameObject loginLimit;
        public GameObject rechargeLimit;

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Each Show method sets all three panels at once, so any of them leaves exactly one
        /// visible whatever the previous state was.
        /// </summary>
        public void ShowLoginLimit()
        {
            gameLimit.SetActive(false);
            loginLimit.SetActive(true);
            rechargeLimit.SetActive(false);
        }
        public void ShowGameLimit()
        {
            gameLimit.SetActive(true);
            loginLimit.SetActive(false);
            rechargeLimit.SetActive(false);
        }
        public void ShowRechargeLimit()
        {
            gameLimit.SetActive(false);
            loginLimit.SetActive(false);
            rechargeLimit.SetActive(true);
        }

        /// <summary>
        /// The login prefab is placed under the login scene's "UIRoot", as SceneLogin places it, so it
        /// outlives this notice.
        /// </summary>
        public void OnAuthLaterBtnClick()
        {
            Destroy(this.gameObject);
            LoginUI login = Asset.LoadPrefab<LoginUI>(UI.canvas.Find("UIRoot"), "ui_base", "login");
            login.Login();
        }
        public void OnAuthNowBtnClick()
        {
            Destroy(this.gameObject);
            Popup.Show("ui_base", "authentication");
            
        }

        public void OnExitGameBtnClick()
        { 
            NetMonitor.Inst.Close();
            SceneLoading.LoadScene("login", null);
        }
    }
}
