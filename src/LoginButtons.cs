/*
 * Sets up to three login buttons (left, right, auto) from Global.loginTypeLeft, loginTypeRight and
 * loginTypeAuto. Start gives each configured button the sprite for its login type.
 * ShowLoginButtons then decides which buttons are visible and where they sit, treating a null or
 * empty type as absent and not showing an auto type equal to a visible side's type. The layout
 * methods set pivots and world x positions so the visible buttons sit around x = 0, and
 * HideLoginButtons hides all three.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class LoginButtons : MonoBehaviour
    {
        public RectTransform leftLoginBtn;
        public RectTransform rightLoginBtn;
        public RectTransform autoLoginBtn; // 用于 左右都是快速登录方式的情况

        void Start()
        {
            // A button whose type is null or empty keeps the sprite it already has.
            if (Global.loginTypeLeft != null && Global.loginTypeLeft.Length > 0)
            {
                UpdateButtonSprite(leftLoginBtn, Global.loginTypeLeft);
            }
            if (Global.loginTypeRight != null && Global.loginTypeRight.Length > 0)
            {
                UpdateButtonSprite(rightLoginBtn, Global.loginTypeRight);
            }
            if (Global.loginTypeAuto != null && Global.loginTypeAuto.Length > 0)
            {
                UpdateButtonSprite(autoLoginBtn, Global.loginTypeAuto);
            }
        }

        void Update()
        {

        }

        /// <summary>
        /// Three fixed type strings map to their own sprites, with two guest types sharing one; any
        /// other type falls back to the generic account sprite from the same atlas.
        /// </summary>
        private void UpdateButtonSprite(RectTransform btn, string loginType)
        {
            if (loginType.Equals("ysdk_wx"))
            {
                btn.gameObject.GetComponent<Button>().image.sprite = Asset.LoadSprite("atlas_login", "login_btn_wechat1");
            }
            else if (loginType.Equals("ysdk_qq"))
            {
                btn.gameObject.GetComponent<Button>().image.sprite = Asset.LoadSprite("atlas_login", "login_btn_qq");
            }
            else if (loginType.Equals("tyGuest") || loginType.Equals("ysdk_guest"))
            {
                btn.gameObject.GetComponent<Button>().image.sprite = Asset.LoadSprite("atlas_login", "login_btn_tourist");
            }
            else
            {
                btn.gameObject.GetComponent<Button>().image.sprite = Asset.LoadSprite("atlas_login", "login_btn_account");
            }
        }

        public void ShowLoginButtons()
        {
            // No right type shows the left button, adding auto only if auto is set and differs
            // from left; no left type mirrors this for the right button; both set shows both,
            // adding auto only if it differs from each. For example, left "a", right empty and
            // auto "a" gives ShowLeft. With both sides empty the first branch still applies, so
            // the left button is shown.
            if ((Global.loginTypeRight == null || Global.loginTypeRight.Length == 0))
            {
                if (Global.loginTypeAuto == null || Global.loginTypeAuto.Length == 0 || Global.loginTypeAuto.Equals(Global.loginTypeLeft))
                {
                    ShowLeft();
                }
                else
                {
                    ShowLeftAuto();
                }
            }
            else if ((Global.loginTypeLeft == null || Global.loginTypeLeft.Length == 0))
            {
                if (Global.loginTypeAuto == null || Global.loginTypeAuto.Length == 0 || Global.loginTypeAuto.Equals(Global.loginTypeRight))
                {
                    ShowRight();
                }
                else
                {
                    ShowRightAuto();
                }
            }
            else
            {
                if (Global.loginTypeAuto != null && Global.loginTypeAuto.Length > 0 && !Global.loginTypeAuto.Equals(Global.loginTypeLeft) && !Global.loginTypeAuto.Equals(Global.loginTypeRight))
                {
                    ShowLeftRightAuto();
                }
                else
                {  
                    ShowLeftRight();
                }
            }
        }

        /// <summary>
        /// Puts the three in a row: the left button's right edge at x = -1.2, the right button
        /// centred on 0, and the auto button's left edge at x = 1.2; only the x of each position
        /// changes.
        /// </summary>
        private void ShowLeftRightAuto()
        {
            leftLoginBtn.gameObject.SetActive(true);
            rightLoginBtn.gameObject.SetActive(true);
            autoLoginBtn.gameObject.SetActive(true);
            leftLoginBtn.pivot = new Vector2(1, 0.5f);
            leftLoginBtn.position = new Vector3(-1.2f, leftLoginBtn.position.y, leftLoginBtn.position.z);
            rightLoginBtn.pivot = new Vector2(0.5f, 0.5f);
            rightLoginBtn.position = new Vector3(0, rightLoginBtn.position.y, rightLoginBtn.position.z);
            autoLoginBtn.pivot = new Vector2(0, 0.5f);
            autoLoginBtn.position = new Vector3(1.2f, autoLoginBtn.position.y, autoLoginBtn.position.z);
        }

        private void ShowLeft()
        {
            leftLoginBtn.gameObject.SetActive(true);
            rightLoginBtn.gameObject.SetActive(false);
            autoLoginBtn.gameObject.SetActive(false);
            leftLoginBtn.pivot = new Vector2(0.5f, 0.5f);
            leftLoginBtn.position = new Vector3(0, leftLoginBtn.position.y, leftLoginBtn.position.z);
        }

        private void ShowRight()
        {
            leftLoginBtn.gameObject.SetActive(false);
            rightLoginBtn.gameObject.SetActive(true);
            autoLoginBtn.gameObject.SetActive(false);
            rightLoginBtn.pivot = new Vector2(0.5f, 0.5f);
            rightLoginBtn.position = new Vector3(0, rightLoginBtn.position.y, rightLoginBtn.position.z);
        }

        /// <summary>
        /// Pivots and positions are left as they are, so both buttons keep their prefab placement
        /// or the one from an earlier layout call.
        /// </summary>
        private void ShowLeftRight()
        {
            leftLoginBtn.gameObject.SetActive(true);
            rightLoginBtn.gameObject.SetActive(true);
            autoLoginBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// The left button stays where it is; only the auto button moves, with its left edge at x =
        /// 0.14.
        /// </summary>
        private void ShowLeftAuto()
        {
            leftLoginBtn.gameObject.SetActive(true);
            rightLoginBtn.gameObject.SetActive(false);
            autoLoginBtn.gameObject.SetActive(true);
            autoLoginBtn.pivot = new Vector2(0, 0.5f);
            autoLoginBtn.position = new Vector3(0.14f, autoLoginBtn.position.y, autoLoginBtn.position.z);
        }

        /// <summary>
        /// With the right button's right edge at x = -0.14 and the auto button's left edge at x =
        /// 0.14, a 0.28 gap is centred on 0.
        /// </summary>
        private void ShowRightAuto()
        {
            leftLoginBtn.gameObject.SetActive(false);
            rightLoginBtn.gameObject.SetActive(true);
            autoLoginBtn.gameObject.SetActive(true);
            rightLoginBtn.pivot = new Vector2(1, 0.5f);
            rightLoginBtn.position = new Vector3(-0.14f, rightLoginBtn.position.y, rightLoginBtn.position.z);
            autoLoginBtn.pivot = new Vector2(0, 0.5f);
            autoLoginBtn.position = new Vector3(0.14f, autoLoginBtn.position.y, autoLoginBtn.position.z);
        }

        public void HideLoginButtons()
        {
            leftLoginBtn.gameObject.SetActive(false);
            rightLoginBtn.gameObject.SetActive(false);
            autoLoginBtn.gameObject.SetActive(false);
        }
    }
}
