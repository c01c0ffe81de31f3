using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// One cannon of the equipment hall's change page: its picture and name from the cannon
    /// table, grey with a lock while not unlocked, and a mark while worn. Clicking an unlocked one
    /// asks to wear it; a locked one tells how it is obtained.
    /// </summary>
    public class GunItem : MonoBehaviour
    {
        public Image icon;
        public Text gunName;
        public GameObject locked;
        public GameObject dressed;

        private int crgId;

        public void SetItemData(int id)
        {
            crgId = id;
            Config.Cannon data = Config.GetCannon(crgId);
            icon.sprite = Asset.LoadSprite("atlas_gun", data.weapon_icon);
            gunName.text = data.name;
            bool unlocked = Weapon.inst._unLockList.Contains(crgId);
            if (unlocked)
            {
                Utils.SetNormal(icon);
            }
            else
            {
                Utils.SetGray(icon);
            }
            locked.SetActive(!unlocked);
            dressed.SetActive(Weapon.inst.gunCrgId == crgId);
        }

        public void OnBtnClick()
        {
            if (Weapon.inst._unLockList.Contains(crgId))
            {
                NetSender.ChangeWeapon(crgId);
            }
            else
            {
                MessageBox.Inst.Show(Config.Str(Config.GetCannon(crgId).obtain));
            }
        }

        private void OnEnable()
        {
            EventCenter.Listen("weapon_changed_view", OnEvtWeaponChanged);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("weapon_changed_view", OnEvtWeaponChanged);
        }

        private void OnEvtWeaponChanged(params object[] arr)
        {
            dressed.SetActive((int)arr[1] == crgId);
        }
    }
}
