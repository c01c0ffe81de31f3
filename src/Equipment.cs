using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The equipment hall (ui_lobby/gun): the gun change page, listing the cannons of
    /// Weapon.ShowGunList, or the forge page on the tab named by showTab (each forge tab toggle is
    /// named after its page, e.g. "翅膀"). Callers set the static choice before asking the server
    /// to open the hall.
    /// </summary>
    public class Equipment : WindowBase
    {
        public static bool showForge;
        public static string showTab = "";

        public GameObject changeView;
        public GameObject forgeView;
        public Toggle[] forgeTabs;

        public void ShowView()
        {
            changeView.SetActive(!showForge);
            forgeView.SetActive(showForge);
            if (!showForge)
            {
                foreach (int id in Weapon.ShowGunList)
                {
                    Asset.LoadPrefab<GunItem>(changeView.transform, "ui_lobby", "gun_item").SetItemData(id);
                }
                return;
            }
            foreach (Toggle tab in forgeTabs)
            {
                if (tab.name == showTab)
                {
                    tab.isOn = true;
                }
            }
        }
    }
}
