/*
 * Shows the VIP window. Start rebuilds the static level-description table from GameConfig, fills
 * the scroll list with nine VipCell entries, and shows either a top-level note or progress toward
 * the next level. Clicking a cell raises click_vip_item, which this window hears while enabled and
 * answers by swapping the list for a detail panel; the add and sub buttons then step vipId and
 * redraw that detail. vipGunName, vipGunIcon and vipDes are static and keyed by level, so VipCell
 * reads them too.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class VipView : WindowBase
    {
        public ScrollRect scrollView;
        public Slider slideVip;
        public Text textCurVip;
        public Text textNextVip;
        public Text textMoreCharge;
        public Text textVip;
        public TextMeshProUGUI textHigh;
        public GameObject vipInfo;
        public GameObject vipDetail;
        public int maxVip = 9;
        public int minVip = 1;

        public Text vipName;
        public Image gunIcon;
        public Text textVipExp;
        public Button btnLeft;
        public Button btnRight;

        /// <summary>
        /// The number of textDes slots caps the description lines the detail panel can show; extra
        /// vipDes entries are not displayed and spare slots are hidden.
        /// </summary>
        public TextMeshProUGUI[] textDes = new TextMeshProUGUI[5];
        public static TextMeshProUGUI des1;
        public static TextMeshProUGUI des2;
        public static TextMeshProUGUI des3;
        public static TextMeshProUGUI des4;
        public static TextMeshProUGUI des5;
        public static TextMeshProUGUI des6;
        public static TextMeshProUGUI des7;

        public int vipId;

        public GameObject pos1;
        public GameObject pos2;
        public GameObject hw_node;
        public GameObject fish_node;


        /// <summary>
        /// Keys 1 to 9 are the VIP levels; a lookup with any other level throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<int, string> vipGunName = new Dictionary<int, string>()
        {
            { 1, "钢铁雄心" },
            { 2, "极地风暴" },
            { 3, "热能熔炉" },
            { 4, "粒子光束" },
            { 5, "惊风白羽" },
            { 6, "幽冥火种" },
            { 7, "末日回响" },
            { 8, "魔能核心" },
            { 9, "炽天使" }
        };

        public static Dictionary<int, string> vipGunIcon = new Dictionary<int, string>()
        {
            { 1, "weapon_11" },
            { 2, "weapon_12" },
            { 3, "weapon_13" },
            { 4, "weapon_14" },
            { 5, "weapon_15" },
            { 6, "weapon_16" },
            { 7, "weapon_17" },
            { 8, "weapon_18" },
            { 9, "weapon_19" }
        };

        /// <summary>
        /// Filled in Start with one entry per GameConfig.inst.vipConfig key, each the config string
        /// split on '|'. Being static, it is shared by every instance, so Start clears it first to
        /// keep Add from meeting duplicate keys.
        /// </summary>
        public static Dictionary<int, string[]> vipDes = new Dictionary<int, string[]>();

        void Start()
        {
            vipDes.Clear();
            foreach (var item in GameConfig.inst.vipConfig)
            {
                var des = Config.Str(item.Value).Split('|');
                vipDes.Add(item.Key, des);
            }
            // The content's right offset is set to 1998 before placing cells at x = 119 + 222 × i,
            // which puts cell 1 at 119 and cell 9 at 1895.
            scrollView.content.offsetMax = new Vector2(1998, 0);
            for (int i = 0; i < 9; i++)
            {
                var item = Asset.LoadPrefab<VipCell>(scrollView.content.transform, "ui_lobby", "vip_cell");
                item.transform.localPosition = new Vector3(119 + 222 * i, 0, 1);
                // Cells get levels 1 to 9, matching the keys of the static tables.
                item.SetItemData(i + 1);
            }

            // At level 9 only the top-level note is shown, and Start returns before filling the
            // progress fields.
            if (Me.vipLevel == 9)
            {
                textHigh.gameObject.SetActive(true);
                vipInfo.gameObject.SetActive(false);
                return;
            }
            else
            {
                textHigh.gameObject.SetActive(false);
                vipInfo.gameObject.SetActive(true);
            }

            textCurVip.text = "VIP" + Me.vipLevel;
            textNextVip.text = "VIP" + (Me.vipLevel + 1);
            hw_node.SetActive(false);
            fish_node.SetActive(true);
            // Progress texts show the raw VIP exp divided by 10; for example, vipExp 300 and
            // vipExpNext 1000 give a slider of 0.3, 70 more to charge and "30/100".
            slideVip.value = Me.vipExp * 1.0f / Me.vipExpNext;
            textMoreCharge.text = ((Me.vipExpNext - Me.vipExp) / 10).ToString();
            textVip.text = "VIP" + (Me.vipLevel + 1);
            textVipExp.text = (Me.vipExp / 10) + "/" + (Me.vipExpNext / 10);
            textMoreCharge.transform.localPosition = new Vector3(-280.87f, -223f, 0);
            textVip.transform.localPosition = new Vector3(-104.7f, -223f, 0);
        }

        private void OnEnable()
        {
            EventCenter.Listen("click_vip_item", OnClickVipItem);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("click_vip_item", OnClickVipItem);
        }

        public void OnBtnShop()
        {
            CloseWindow();

            Shop.ShowWindow("conch", true);

            BI.Inst.ReportBi(120073);
        }

        /// <summary>
        /// Goes back from the detail panel to the list; vipId keeps its last value.
        /// </summary>
        public void OnBtnBack()
        {
            scrollView.gameObject.SetActive(true);
            vipDetail.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the detail for the clicked level: name, gun icon, then each textDes slot filled
        /// from vipDes or hidden when the level has fewer lines. The left button appears only above
        /// level 1 and the right only below level 9.
        /// </summary>
        void OnClickVipItem(params object[] arr)
        {
            var idx = (int)arr[0];
            vipId = idx;
            scrollView.gameObject.SetActive(false);
            vipDetail.gameObject.SetActive(true);
            vipName.text = "VIP" + idx + "特权";
            gunIcon.sprite = Asset.LoadSprite("atlas_weapon", vipGunIcon[idx]);

            var des = vipDes[idx];
            for (int i = 0; i < textDes.Length; i++)
            {
                if (i < des.Length)
                {
                    textDes[i].text = des[i];
                    textDes[i].gameObject.SetActive(true);
                }
                else
                {
                    textDes[i].gameObject.SetActive(false);
                }
            }
            if (vipId == 9)
            {
                btnRight.gameObject.SetActive(false);
            }
            else
            {
                btnRight.gameObject.SetActive(true);
            }
            if (vipId > 1)
            {
                btnLeft.gameObject.SetActive(true);
            }
            else
            {
                btnLeft.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Steps one level up and redraws like OnClickVipItem, but only hides the right button at 9
        /// and shows the left above 1. It relies on the right button being hidden at level 9 to
        /// keep vipId within the table keys.
        /// </summary>
        public void OnBtnAdd()
        {
            vipId++;
            vipName.text = "VIP" + vipId + "特权";
            gunIcon.sprite = Asset.LoadSprite("atlas_weapon", vipGunIcon[vipId]);

            var des = vipDes[vipId];
            for (int i = 0; i < textDes.Length; i++)
            {
                if (i < des.Length)
                {
                    textDes[i].text = des[i];
                    textDes[i].gameObject.SetActive(true);
                }
                else
                {
                    textDes[i].gameObject.SetActive(false);
                }
            }

            if (vipId == 9)
            {
                btnRight.gameObject.SetActive(false);
            }

            if (vipId > 1)
            {
                btnLeft.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Does nothing at level 1; otherwise steps down, redraws, hides the left button on
        /// reaching 1 and shows the right one again below 9.
        /// </summary>
        public void OnBtnSub()
        {
            if (vipId > 1)
            {
                vipId--;
                vipName.text = "VIP" + vipId + "特权";
                gunIcon.sprite = Asset.LoadSprite("atlas_weapon", vipGunIcon[vipId]);

                var des = vipDes[vipId];
                for (int i = 0; i < textDes.Length; i++)
                {
                    if (i < des.Length)
                    {
                        textDes[i].text = des[i];
                        textDes[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        textDes[i].gameObject.SetActive(false);
                    }
                }

                if (vipId == 1)
                {
                    btnLeft.gameObject.SetActive(false);
                }

                if (vipId < 9)
                {
                    btnRight.gameObject.SetActive(true);
                }
            }
        }
    }
}
