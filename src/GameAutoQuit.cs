/*
 * Counts down ten idle minutes while a game is in progress and leaves the game when the count runs
 * out. A once-a-second timer decrements the counter, a mouse click resets it to 600, and an active
 * auto-skill holds it at 600; the tip node with the remaining seconds appears only for the final
 * ten.
 */
using UnityEngine;
using TMPro;

namespace Fish
{
    public class GameAutoQuit : MonoBehaviour
    {
        public GameObject tipsNode;
        public TextMeshProUGUI tipsSecond;

        int seconds = 600;

        void Start()
        {
            InvokeRepeating("OnTimer", 1f, 1f);
        }

        void Update()
        {
            if (!Game.playing)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                seconds = 600;
                tipsNode.SetActive(false);
            }
        }

        void OnTimer()
        {
            if (!Game.playing)
            {
                return;
            }

            if (Game.play.isSkillAuto)
            {
                seconds = 600;
                tipsNode.SetActive(false);
                return;
            }

            seconds--;
            if (seconds <= 0)
            {
                // Stops the repeating timer so LeaveGame is sent only once.
                CancelInvoke("OnTimer");
                tipsNode.SetActive(false);
                NetSender.LeaveGame();
            }
            else if (seconds <= 10)
            {
                tipsNode.SetActive(true);
                tipsSecond.text = seconds.ToString();
            }
        }
    }
}
