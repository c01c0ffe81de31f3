using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Age-limit notice. Exactly one of the login, game or recharge messages is shown at a time.
    /// </summary>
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
        /// The login prefab is placed under this object's "UIRoot" child after Destroy, which works
        /// because Destroy takes effect at the end of the frame.
        /// </summary>
        public void OnAuthLaterBtnClick()
        {
            Destroy(this.gameObject);
            LoginUI login = Asset.LoadPrefab<LoginUI>(this.transform.Find("UIRoot"), "ui_base", "login");
            login.Login();
        }
        public void OnAuthNowBtnClick()
        {
            Destroy(this.gameObject);
            Popup.Show("ui_base", "authentication");
            
        }

        /// <summary>
        /// Leaving the game drops the connection and reloads the login scene.
        /// </summary>
        public void OnExitGameBtnClick()
        { 
            NetMonitor.Inst.Close();
            SceneLoading.LoadScene("login", null);
        }
    }
}
