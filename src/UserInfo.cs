/*
 * Fills a player profile window from the Me data once in Start. That covers the name (limited by
 * Utils to 14), the id, VIP text, sex toggle, weapon name, month card days, level progress and
 * whether the account upgrade button is offered. While enabled it listens for sex, name, head
 * picture and free-rename events. Its buttons send requests through NetSender or open other
 * popups, and the window updates when the matching result events arrive.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UserInfo : WindowBase
    {
        public Image head;
        public TextMeshProUGUI textName;
        public Text textLevel;
        public Slider slider;
        public Text textProgress;
        public TextMeshProUGUI textId;
        public TextMeshProUGUI textVip;
        public TextMeshProUGUI gunLevel;
        public TextMeshProUGUI textMember;
        public Toggle boyTog;
        public Toggle girlTog;
        public Button accountUpgrade;

        void Start()
        {

            // These listeners are added before isOn is assigned below, so that assignment fires
            // onValueChanged whenever it changes the toggle, which runs OnBtnToggleBoy.
            boyTog.onValueChanged.AddListener(OnBtnToggleBoy);
            girlTog.onValueChanged.AddListener(OnBtnToggleGirl);
            textName.text = Utils.CheckUserNameLengthLimit(Me.name, 14);
            textId.text = Me.userId.ToString();
            // A VIP level of 0 or below shows the plain-user label instead of a VIP number.
            if (Me.vipLevel <= 0)
            {
                textVip.text = "普通用户";
            }
            else
            {
                textVip.text = "VIP" + Me.vipLevel.ToString();
            }
            boyTog.isOn = Me.sex == 1;
            gunLevel.text = Config.GetWeaponName(Me.weaponId);

            if (Me.isMonthMember)
            {
                textMember.text = "贵族月卡剩余" + Me.monthMemRemainDays + "天";
            }
            var exp = Me.exp;
            var levelData = Config.GetUserLvel(Me.level);
            textLevel.text = "Lv" + Me.level.ToString();
            // Progress within the level subtracts the previous level's total_exp from Me.exp,
            // using level 1's own entry at level 1, and falls back to the raw exp if the
            // difference is not positive. Example: at level 3 with exp 450, level 2 total_exp 300
            // and level 3 exp 200, this gives 150, a slider of 0.75 and "150/200".
            var prevTotalExp = Config.GetUserLvel(Me.level == 1 ? Me.level : Me.level - 1).total_exp;
            var levelExp = exp - prevTotalExp > 0 ? exp - prevTotalExp : exp;
            slider.value = levelExp * 1.0f / levelData.exp;
            textProgress.text = levelExp.ToString() + "/" + levelData.exp.ToString();
            // The upgrade button is shown only when binding a number is required and Me.mobile is
            // 0 or less.
            if (Certificate.inst.isNeedBindNumber)
            {
                if (Me.mobile <= 0)
                {
                    accountUpgrade.gameObject.SetActive(true);
                }
                else
                {
                    accountUpgrade.gameObject.SetActive(false);
                }
            }
            else
            {
                accountUpgrade.gameObject.SetActive(false);
            }

            // Sets the head sprite once at start; later changes arrive through the user_chg_purl
            // event.
            OnUserChgPurl(null);
        }

        private void OnEnable()
        {
            EventCenter.Listen("user_chg_sex", OnUserChgSex);
            EventCenter.Listen("user_chg_name", OnUserChgName);
            EventCenter.Listen("user_chg_purl", OnUserChgPurl);
            EventCenter.Listen("user_free_chg_name", OnUserFreeChgName);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("user_chg_sex", OnUserChgSex);
            EventCenter.Ignore("user_chg_name", OnUserChgName);
            EventCenter.Ignore("user_chg_purl", OnUserChgPurl);
            EventCenter.Ignore("user_free_chg_name", OnUserFreeChgName);
        }

        private void OnUserChgSex(params object[] arr)
        {
            var result = (int)arr[0];
            var sex = (int)arr[1];
        }

        private void OnUserChgName(params object[] arr)
        {
            var result = (int)arr[0];
            var name = (string)arr[1];
            var cost = (int)arr[2];
            // Result 0 shows the new name and result 3 shows a message box; any other result
            // changes nothing here.
            if (result == 0)
            {
                textName.text = name;
            }
            else if (result == 3)
            {
                MessageBox.Inst.Show("钻石不足");
            }
        }

        private void OnUserChgPurl(params object[] arr)
        {
            head.sprite = Utils.GetHeadSprite(Me.headUrl);
        }

        private void OnUserFreeChgName(params object[] arr)
        {
            // The rename popup opens before the result is read; a null popup ends the handler,
            // result 0 calls SetIsFree(1) and result 1 calls SetIsFree(0).
            var changeName = Popup.Show<ChangeName>("ui_lobby", "user_name");
            if (changeName == null)
            {
                return;
            }
            var result = (int)arr[0];
            if (result == 0)
            {
                changeName.SetIsFree(1);
            }
            else if (result == 1)
            {
                changeName.SetIsFree(0);
            }
        }

        public void OnBtnHead()
        {
            Popup.Show("ui_lobby", "user_info_head");
        }

        public void OnBtnChangeName()
        {
            NetSender.FreeSetName();
        }

        public void OnBtnToggleBoy(bool isOn)
        {
            if (isOn)
            {
                NetSender.ChangeSex(1);
            }
        }

        public void OnBtnToggleGirl(bool isOn)
        {
            if (isOn)
            {
                NetSender.ChangeSex(0);
            }
        }

        /// <summary>
        /// Hides this window and raises certification_open with 1 and true for whatever listener
        /// handles it.
        /// </summary>
        public void OnBtnAccountUpgrade()
        {
            gameObject.SetActive(false);
            EventCenter.Trigger("certification_open", 1, true);
        }
    }
}
