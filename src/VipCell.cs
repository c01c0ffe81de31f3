/*
 * One VIP list cell: SetItemData stores a level and shows its label, gun icon and gun name from
 * VipView's static tables, keyed 1 to 9, and a click raises click_vip_item with that level.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class VipCell : MonoBehaviour
    {
        public Text vipName;
        public Image gunIcon;
        public TextMeshProUGUI gunName;

        public int idx;

        public void SetItemData(int index)
        {
            idx = index;
            vipName.text = "VIP" + index + "特权";
            gunIcon.sprite = Asset.LoadSprite("atlas_weapon", VipView.vipGunIcon[index]);
            gunName.text = VipView.vipGunName[index];
        }

        public void OnBtnItem()
        {
            EventCenter.Trigger("click_vip_item", idx);
        }
    }
}
