using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Fish {
    public class SDKCallback : MonoBehaviour {
        // Start is called before the first frame update
        void Start () {

        }

        // Update is called once per frame
        void Update () {

        }

        /// <summary>
        /// 接收来自Java或OC的消息
        /// </summary>
        public void OnJavaMessage (string msg) {
            JObject jsonObject = JObject.Parse (msg);
            // The "cmd" field's string is the event name; the whole parsed object goes to
            // listeners. A missing "cmd" makes GetValue return null and this line throw.
            EventCenter.Trigger (jsonObject.GetValue ("cmd").Value<string> (), jsonObject);
        }

        public void OnOCMessage (string msg) {
            JObject jsonObject = JObject.Parse (msg);
            EventCenter.Trigger (jsonObject.GetValue ("cmd").Value<string> (), jsonObject);
        }
    }
}
