/*
 * Builds the lobby side menu from the shared static name list menuLists. Each name is matched to
 * the button at the same index, given its sprite and, for mail and check-in, a red dot. Clicks
 * come back with a button index that is looked up in menuLists again, so the button order set up
 * by InitList is also the click order. ShowMenu drives the open and close animation with the item
 * count saved by InitList. Nothing happens while menuLists is empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class LobbyMenu: MonoBehaviour
    {
        /// <summary>
        /// Static, so every LobbyMenu reads the same list; it must be filled before Start runs
        /// InitList, or the menu stays unset.
        /// </summary>
        public  static List<string> menuLists = new List<string>();
        public Image board;
        public Animator ani;
        public UnityEngine.UI.Button[] menus;
        public int menuCount = 0;

        void Start()
        {
            InitList();
        }

        //菜单初始化
        public void InitList()
        {
            if (menuLists.Count <= 0)
            {
                return;
            }
            //设置menu布局。
            for (int i = 0; i < menuLists.Count; i++)
            {
                // Names beyond the number of buttons in the inspector are dropped.
                if (i >= menus.Length)
                {
                    break;
                }

                var btn = menus[i];
                SetMenu(btn, menuLists[i]);
            }

            // Saves the full list length even when some names had no button; ShowMenu passes this
            // value to the animator.
            menuCount = menuLists.Count;
        }

        /// <summary>
        /// Gives an existing red dot the notify key for a menu name, using the same keys as
        /// SetMenu: "btn_checkin" maps to "checkin" and "btn_mail" to "message". Any other name
        /// leaves the dot unchanged.
        /// </summary>
        public void SetNotice(GameRedDot dot, string menuName)
        {
            if (menuName == "btn_checkin")
            {
                dot.SetDotName("checkin");
                return;
            }
            else if (menuName == "btn_mail")
            {
                dot.SetDotName("message");
                return;
            }
        }

        /// <summary>
        /// Sets the button sprite for a known menu name. An unknown name leaves the button as it
        /// is.
        /// </summary>
        public void SetMenu(Button btn,string menuName)
        {
            switch (menuName)
            {
                case "btn_huanqu":
                    {
                        btn.image.sprite = Asset.LoadSprite("atlas_lobby", "lobby_btn_huanqu");
                        break;
                    }
                case "btn_code":
                    {
                        btn.image.sprite = Asset.LoadSprite("atlas_lobby_none_ios", "lobby_btn_code");
                        break;
                    }
                case "btn_mail":
                    {
                        btn.image.sprite = Asset.LoadSprite("atlas_lobby", "lobby_btn_mailbox");
                        // A notice prefab is created as a child of the button, so the red dot
                        // moves and hides with it. Its key "message" makes it follow that notify
                        // flag.
                        GameRedDot dot = Asset.LoadPrefab<GameRedDot>(btn.transform, "ui_common", "notice");
                        dot.SetDotName("message");
                        dot.transform.localPosition = new Vector3(20, 20, 0);
                        break;
                    }
                case "btn_checkin":
                    {
                        btn.image.sprite = Asset.LoadSprite("atlas_lobby", "lobby_btn_checkin");

                        GameRedDot dot = Asset.LoadPrefab<GameRedDot>(btn.transform, "ui_common", "notice");
                        dot.SetDotName("checkin");
                        dot.transform.localPosition = new Vector3(20, 20, 0);
                        break;
                    }
                case "btn_help":
                    {
                        btn.image.sprite = Asset.LoadSprite("atlas_lobby", "lobby_btn_help");
                        break;
                    }
                case "btn_notice":
                    {
                        btn.image.sprite = Asset.LoadSprite("atlas_lobby", "lobby_btn_notice");
                        break;
                    }
                case "btn_music":
                    {
                        btn.image.sprite = Asset.LoadSprite("atlas_lobby", "lobby_btn_music");
                        break;
                    }
            }
        }

        /// <summary>
        /// btnIdx must be below menuLists.Count and must follow the order InitList used when it set
        /// up the buttons.
        /// </summary>
        public void OnClickButton(int btnIdx)
        {
            string menuName = menuLists[btnIdx];
            switch (menuName)
            {
                case "btn_mail":
                    Popup.Show("ui_lobby", "mail");
                    NetSender.RequestMailInfo();
                    break;
                case "btn_checkin":
                    NetSender.SignInInfo();
                    break;
                case "btn_music":
                    Popup.Show("ui_common", "setting");
                    break;
                case "btn_huanqu":
                    Popup.Show("ui_huanqu_shop", "huanqu_shop");
                    // Reports a fixed id before the shop popup is on screen.
                    BI.Inst.ReportBi(120091);
                    break;
                case "btn_code":
                    Popup.Show("ui_lobby", "code_view");
                    break;
                case "btn_help":
                    ShowHelp();
                    break;
                case "btn_notice":
                    Popup.Show("ui_lobby", "notice");
                    break;
            }
        }

        public void ShowHelp()
        {
            // Passes "1" when super_vip is above 0, or when it is -1 and vipLevel is at least 3.
            // Otherwise it passes "0". Example: super_vip -1 with vipLevel 3 gives "1"; super_vip
            // 0 with vipLevel 5 gives "0".
            if (Me.super_vip > 0 || (Me.super_vip == -1 && Me.vipLevel >= 3))
                Framework4Unity.Instance.sdkInterface.ShowElva("1", Me.vipLevel);
            else
                Framework4Unity.Instance.sdkInterface.ShowElva("0", Me.vipLevel);
        }

        public void ShowMenu(bool isShow)
        {
            // With no menu items, the menu is neither shown nor hidden.
            if (LobbyMenu.menuLists.Count <= 0)
            {
                return;
            }
            if (isShow)
            {
                gameObject.SetActive(true);
                // The animator's "aniType" takes the item count to open and 0 to close. Closing
                // does not deactivate the object.
                ani.SetInteger("aniType", menuCount);
            }
            else
            {
                ani.SetInteger("aniType", 0);
            }
        }
    }
}
