/*
 * Hides the object named btnCustomer on Start when Global.disableCSButton is set, and on each
 * enable shows otherBtn only when Global.userList holds more than one entry.
 */
using UnityEngine;

namespace Fish {
    public class StartView : MonoBehaviour
    {
        public GameObject otherBtn;

        void Start()
        {
            if(Global.disableCSButton) {
                GameObject btnCustomer = GameObject.Find("btnCustomer");
                if(btnCustomer != null) {
                    btnCustomer.SetActive(false);
                }
            }
        }

        void OnEnable()
        {
            otherBtn.SetActive(Global.userList != null && Global.userList.Count > 1);
        }

        void Update()
        {
        }
    }
}
