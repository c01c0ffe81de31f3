/*
 * While the object is enabled, it quits the application when the SDK raises either exit event. On
 * the Escape key it calls the SDK's exit with Global.exitSdk when that string is non-empty, and
 * the quit itself happens only in response to the SDK event.
 */
using UnityEngine;

namespace Fish
{
    public class SceneExit : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
        }
        private void OnEnable()
        {
            EventCenter.Listen("user_click_exit_in_sdk", OnUserClickExitInSDK);
            EventCenter.Listen("user_click_talnotia_exit_in_sdk", OnUserClickExitInSDK);
        }
        private void OnDisable()
        {
            EventCenter.Ignore("user_click_exit_in_sdk", OnUserClickExitInSDK);
            EventCenter.Ignore("user_click_talnotia_exit_in_sdk", OnUserClickExitInSDK);
        }
        public void OnUserClickExitInSDK(object[] parms)
        {
            Application.Quit();
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (Global.exitSdk != null && Global.exitSdk.Length > 0)
                {
                    Framework4Unity.Instance.sdkInterface.sdkExit(Global.exitSdk);
                }
            }
        }
    }
}
