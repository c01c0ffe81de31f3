using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// One wing of the wing list: its icon, grey while the wing is not in effect, and marks for
    /// the wing worn and the wing selected. Clicking it selects it for the whole list
    /// (click_wing_item with its id), which the wing view previews.
    /// </summary>
    public class WingItem : MonoBehaviour
    {
        public Image icon;
        public GameObject dressed;
        public GameObject selected;

        private int wingId;

        public void SetItemData(int id)
        {
            wingId = id;
            Config.ConfigWing data = Config.GetConfigWing(wingId);
            icon.sprite = Asset.LoadSprite("atlas_gun", data.wingIcon);
            if (Wing.inst.InEffect(wingId))
            {
                Utils.SetNormal(icon);
            }
            else
            {
                Utils.SetGray(icon);
            }
            dressed.SetActive(Wing.inst.dressedWingId == wingId);
            selected.SetActive(false);
        }

        public void OnBtnClick()
        {
            EventCenter.Trigger("click_wing_item", wingId);
        }

        private void OnEnable()
        {
            EventCenter.Listen("click_wing_item", OnEvtClickWingItem);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("click_wing_item", OnEvtClickWingItem);
        }

        private void OnEvtClickWingItem(params object[] arr)
        {
            selected.SetActive((int)arr[0] == wingId);
        }
    }
}
