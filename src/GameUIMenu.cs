/*
 * Slide-out game menu. The show button moves the frame to its shown x and enables a touch
 * listener. The next touch anywhere slides the frame back, hides it and disables the listener.
 * Show and hide events are fired for other UI. The other buttons open the weapon hall, the fish
 * book, the settings or a leave confirmation.
 */
using UnityEngine;
using DG.Tweening;

namespace Fish
{
    public class GameUIMenu : MonoBehaviour
    {
        public GameObject btnShowMenu;
        public Transform frame;

        private bool menuVisible;
        private TouchListener listener;

        /// <summary>
        /// Hidden x of the frame, and below it the shown x, which stays 0 unless the arena branch
        /// swaps them.
        /// </summary>
        private float panelHideX = -290;
        private float panelShowX;

        void Start()
        {
            menuVisible = false;
            listener = new TouchListener();
            listener.swallow = false;
            listener.enable = false;
            listener.onTouchBegin += OnTouchBegin;
            TouchEngine.Add(listener);

            if (Arena.inArena)
            {
                // In the arena, seats 1 and 3 get a mirrored button and swapped positions, so the
                // menu slides the other way.
                if (Game.seatId == 1 || Game.seatId == 3)
                {
                    btnShowMenu.transform.localScale = new Vector3(-1, 1, 1);
                    frame.transform.localPosition = new Vector3(0, 0, 0);
					panelHideX = 0;
                    panelShowX = -290;
                }
            }
        }

        void OnDestroy()
        {
            TouchEngine.Remove(listener);
        }

        public bool OnTouchBegin(Vector2 ptUI)
        {
            if (menuVisible)
            {
                btnShowMenu.SetActive(true);
                var tweener = frame.DOLocalMoveX(panelHideX, 0.1f).SetEase(Ease.Linear);
                // The frame is deactivated only after the slide-out tween completes.
                tweener.onComplete += () =>
                {
                    frame.gameObject.SetActive(false);
                };
                menuVisible = false;
                listener.enable = false;
                EventCenter.Trigger("hide_game_ui_menu");
            }
            // Returning false with swallow off lets the touch reach other handlers even when it
            // closes the menu.
            return false;
        }

        public void OnBtnShowMenu()
        {
            // Ignored while the menu is already shown, so repeated presses start no extra tween.
            if (!menuVisible)
            {
                btnShowMenu.SetActive(false);
                frame.gameObject.SetActive(true);
                frame.DOLocalMoveX(panelShowX, 0.1f).SetEase(Ease.Linear);
                menuVisible = true;
                listener.enable = true;
                EventCenter.Trigger("show_game_ui_menu");
            }
        }

        public void OnBtnChangeWeapon()
        {
            Equipment.showForge = false;
            NetSender.WeaponUnlockHall();
        }

        public void OnBtnFishBook()
        {
            Popup.Show("ui_game", "fish_book");
        }

        public void OnBtnSetting()
        {
            Popup.Show("ui_common", "setting");
        }

        public void OnBtnLeave()
        {
            // Confirming calls NetSender.LeaveGame; no callback is given for the other choice.
            MessageBox.Inst.Show
                (new MessageCallback(NetSender.LeaveGame)
                , null
                , "您真的想离开房间吗"
                );
        }
    }
}
