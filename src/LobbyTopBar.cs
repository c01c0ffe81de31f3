using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The lobby's top bar buttons: the player's bag and profile.
    /// </summary>
    public class LobbyTopBar : MonoBehaviour
    {
        public void OnBtnBag()
        {
            Popup.Show("ui_bag", "user_bag");
        }

        public void OnBtnInfo()
        {
            Popup.Show("ui_lobby", "user_info");
        }
    }
}
