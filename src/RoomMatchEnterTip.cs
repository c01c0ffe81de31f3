/*
 * Shows a short tip above the local player's cannon on entering a room, naming the room, the match
 * and its rewards. Start picks the room texts by room id range, then writes an in-progress message
 * during a match, or a time-to-start message only when less than 300 remains. After 3 seconds the
 * tip fades out over 2 seconds and is deactivated.
 */
using UnityEngine;
using TMPro;

namespace Fish
{
    public class RoomMatchEnterTip : MonoBehaviour
    {
        public TextMeshProUGUI textTip;

        /// <summary>
        /// Defaults used when the room id falls in neither range; Start always overwrites matchName
        /// and leftTime.
        /// </summary>
        public string roomName = "冰寒禁域";
        public string matchName = "金币争夺赛";
        public string leftTime = "04:09";
        public string matchReward = "激光";
        public string matchReward2 = "激光III";

        void Start()
        {
            // Placed 250 units above this seat's fire position.
            Vector2 myPosition = Position.GetFirePositionUI(Position.GetRelativeSeat(Game.seatId));
            transform.localPosition = new Vector2(myPosition.x, myPosition.y + 250);

            // Ids from 280030000 up to but not including 280040000 use the first set; any other id
            // of 280020000 or more, including 280040000 and above, uses the second.
            if (Game.roomId >= 280030000 && Game.roomId < 280040000)
            {
                roomName = "深海迷城";
                matchReward = "激光";
                matchReward2 = "激光III";
            }
            else if (Game.roomId >= 280020000)
            {
                roomName = "冰寒禁域";
                matchReward = "激光";
                matchReward2 = "激光I";
            }

            matchName = "金币争夺赛";
            leftTime = RoomMatch.inst.FormatTime(RoomMatch.inst.timerLeft);

            if (RoomMatch.inst._isInRoomMatch == true)
            {
                textTip.text = string.Format("<color=white>欢迎来到</color><color=#FFA116>{0}</color>\n<color=white>【</color ><color=#3EEF35>{1}</color><color=white>】正在激烈进行中,击杀目标鱼，赚取积分赢{2}，加油吧！【</color><color=#FFA116>快来赢取{3}吧</color>", roomName, matchName, matchReward, matchReward2);
            }
            else
            {
                // Outside a match the tip appears only with less than 300 left; otherwise it is
                // hidden and no fade is scheduled.
                if (RoomMatch.inst.timerLeft < 300)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                    return;
                }
                textTip.text = string.Format("<color=white>欢迎来到</color><color=#FFA116>{0}</color>\n<color=white>距【</color ><color=#3EEF35>{1}</color><color=white>】 开始还有【</color><color=#3EEF35>{2}</color><color=white>】\n击杀目标鱼，赚取积分赢{3}，加油吧！</color><color=#FFA116>快来赢取{4}吧</color>", roomName, matchName, leftTime, matchReward, matchReward2);
            }
            gameObject.RunAction(GAction.Sequence(GAction.DelayTime(3f), GAction.FadeTo(2f, 0f), GAction.CallFunc(
              () =>
              {
                  gameObject.SetActive(false);
              })));
        }
    }
}
