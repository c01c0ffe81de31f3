/*
 * Weapon panel placed at the player's seat that starts open and collapses on a touch, on its
 * button, or when this seat begins a laser or nuke. Its non-swallowing touch listener is disabled
 * when the panel collapses and re-enabled when it opens; reopening goes through OnClick and is
 * refused while the drill skill is active.
 */
using UnityEngine;

namespace Fish
{
    public class UI_WeaponPanel : MonoBehaviour
    {
        public GameObject root;
        private bool isOpen = true;

        // 触摸监听
        TouchListener listener;

        void OnEnable()
        {
            EventCenter.Listen("laser_begin", HideWeaponEvent);
            EventCenter.Listen("nbomb_begin", HideWeaponEvent);
        }

        void OnDisable()
        {
            EventCenter.Ignore("laser_begin", HideWeaponEvent);
            EventCenter.Ignore("nbomb_begin", HideWeaponEvent);
        }

        void Start()
        {
            int relativeSeat = Position.GetRelativeSeat(Game.seatId);
            transform.localPosition = Position.GetSeatPositionUI(relativeSeat);

            listener = new TouchListener();
            listener.swallow = false;
            // Enabled from the start because isOpen begins true.
            listener.enable = true;

            listener.onTouchBegin += HideWeapon;
            TouchEngine.Add(listener);
        }

        void OnDestroy()
        {
            TouchEngine.Remove(listener);
        }

        public void OnClick()
        {
            if (!isOpen)
            {
                if (!Game.play.isSkillDrill)
                {
                    ShowWeapon();
                }
            }
            else
            {
                HideWeapon(Vector2.zero);
            }          
        }

        public void ShowWeapon()
        {
            root.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.1f, 1f, 1f, 1f)
                )
            );

            isOpen = true;
            // Re-enabling the listener lets the next touch collapse the panel again.
            listener.enable = true;
        }
        public bool HideWeapon(Vector2 ptUI)
        {
            // With no root assigned, nothing changes and isOpen keeps its value.
            if (root != null)
            {
                // Disabled while closed so further touches don't replay the collapse action.
                listener.enable = false;

                root.RunAction(GAction.Sequence(
                    GAction.ScaleTo(0.1f, 0f, 0f, 1f)
                    )
                );

                isOpen = false;
            }
            return false;
        }

        void HideWeaponEvent(params object[] arr)
        {
            // Only this seat's laser or nuke closes the panel.
            if ((int)arr[0] != Game.seatId)
            {
                return;
            }
            HideWeapon(Vector2.zero);
        }
    }
}
