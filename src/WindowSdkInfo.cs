/*
 * A lazily created singleton that holds the signed-in account's login type, names, ids and token
 * behind plain get/set properties. WinSdkHelper fills it from SDK replies, and
 * WindowsInterface.openPayWeb reads the ids for payment. Every field is null until a successful
 * login reply is handled.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

namespace Fish
{
    public class WindowSdkInfo
    {
        private static WindowSdkInfo _instance;
        private string _loginType;
        private string _loginName;
        private string _userName;
        private string _userId;
        private string _authYId;
        private string _userToken;

        public static WindowSdkInfo instance {
            get {
                // The instance is created on first access and kept for the rest of the run;
                // nothing in this class resets it.
                if (_instance == null)
                {
                    _instance = new WindowSdkInfo();
                }
                return _instance;
            }
        }

        public string loginType {
            set { this._loginType = value; }
            get { return this._loginType; }
        }
        public string loginName
        {
            set { this._loginName = value; }
            get { return this._loginName; }
        }

        public string userName
        {
            set { this._userName = value; }
            get { return this._userName; }
        }

        public string userId
        {
            set { this._userId = value; }
            get { return this._userId; }
        }

        public string authYId
        {
            set { this._authYId = value; }
            get { return this._authYId; }
        }

        public string userToken
        {
            set { this._userToken = value; }
            get { return this._userToken; }
        }
    }
}
