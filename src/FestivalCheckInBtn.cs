/*
 * Button handler that opens the festival check-in popup when clicked.
 */
using UnityEngine;

namespace Fish
{
    public class FestivalCheckInBtn : MonoBehaviour
    {
        public void OnBtnFestivalCheckIn()
        {
            Popup.Show("ui_festival_checkin", "festival_main");
        }
    }
}
