/*
 * Toggles automatic skill use for month members and flips its effect and mask objects with it;
 * other players get the member shop popup instead.
 */
using UnityEngine;

namespace Fish
{
    public class UI_AutoFire : MonoBehaviour
    {
        public GameObject effect;
        public GameObject maskGo;

        public void OnClick()
        {
            if (Me.isMonthMember)
            {
                Game.play.isSkillAuto = !Game.play.isSkillAuto;
                effect.SetActive(!effect.activeSelf);
                maskGo.SetActive(!maskGo.activeSelf);
            }
            else
            {
                Popup.Show("ui_shop", "member");
            }
        }
    }
}
