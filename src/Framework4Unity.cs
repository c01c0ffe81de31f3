/*
 * Owns the single persistent GameObject that receives messages from native code and raises them as
 * EventCenter events. Instance creates it on first access and keeps it across scene loads. Init
 * then registers it with AIhelpService by name and builds the AndroidInterface exposed as
 * sdkInterface.
 */
using System.Collections;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Fish
{
    public class Framework4Unity : MonoBehaviour
    {
        private static Framework4Unity instance;
        private SDKInterface _sdkInterface;
        public static Framework4Unity Instance
        {
            get
            {
                // Init runs only on this first creation, so the SDK interface is built once per
                // run.
                if (instance == null)
                {
                    GameObject obj = new GameObject("Framework4Unity");
                    instance = obj.AddComponent<Framework4Unity>();
                    DontDestroyOnLoad(obj);
                    instance.Init();
                }

                return instance;
            }
        }

        public SDKInterface sdkInterface
        {
            get { return _sdkInterface; }
        }

        private void Init()
        {
            // The GameObject's name is passed so that the callback can reach OnAIHelpInitialized
            // on this object.
            AIhelpService.Instance.RegisterInitializationCallback(this.transform.name);
            _sdkInterface = new AndroidInterface();
        }
        public void OnAIHelpInitialized(string str)
        {
            Debug.Log("xoxo AIhelpInitCallback is called str:" + str);
            StartCoroutine(SetElvaLanguage());
        }
		
		/// <summary>
		/// Waits half a second after initialization before setting the AIhelp language to zh_CN.
		/// </summary>
		IEnumerator SetElvaLanguage () {
			yield return new WaitForSeconds(0.5f);
			AIhelpService.Instance.SetSDKLanguage("zh_CN");
        }

        public void OnJavaMessage(string msg)
        {
            // msg must be JSON with a cmd field. Its value becomes the event name and the whole
            // object the payload; for example, cmd third_extend_success_ret reaches
            // AndroidInterface.OnThirdExtendSuccess.
            JObject jmsg = JObject.Parse(msg);
            EventCenter.Trigger(jmsg.GetValue("cmd").Value<string>(), jmsg);
        }

        public void OnOCMessage(string msg)
        {
            JObject jmsg = JObject.Parse(msg);
            EventCenter.Trigger(jmsg.GetValue("cmd").Value<string>(), jmsg);
        }

        public void OnIOSTipCallBack(string msg)
        {
            // With an empty Me.verifyEvent the event name is evt_oniostipcallback_ followed by
            // msg; otherwise verifyEvent is the prefix.
            if(Me.verifyEvent == "")
            {
                EventCenter.Trigger("evt_oniostipcallback_" + msg);
            }else
            {
                EventCenter.Trigger(Me.verifyEvent + msg);
            }
        }
    }
}
