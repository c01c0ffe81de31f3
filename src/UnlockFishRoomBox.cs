using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The popup that a weapon upgrade opens when the new weapon unlocks a room: Init names the
    /// weapon's multiple. The go button leaves this game for the lobby, which starts a game again
    /// at once (RoomList.autoQuickStart), so the player moves on to a room for the new weapon;
    /// the close button closes it.
    /// </summary>
    public class UnlockFishRoomBox : WindowBase
    {
        public Text tips;

        public void Init(int weaponId)
        {
            tips.text = string.Format("恭喜您解锁{0}倍炮，新的渔场已为您开放，是否立即前往？", Config.GetWeapon(weaponId).multiple);
        }

        public void OnBtnGo()
        {
            RoomList.inst.autoQuickStart = true;
            NetSender.LeaveGame();
            CloseWindow();
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }
    }
}
