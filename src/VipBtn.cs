/*
 * Opens the VIP popup from the lobby bundle when pressed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class VipBtn : MonoBehaviour
    {
        public void OnBtnVIP()
        {
            Popup.Show("ui_lobby", "vip");
        }
    }
}
