/*
 * Shows a score badge above each of four seats during a room match. Badges are indexed by relative
 * seat minus one. SetScore fills them in bulk from RoomMatch's rank list, score events update them
 * one at a time, a player leaving clears one, and match end hides the whole panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Fish
{
    public class RoomMatchScore : MonoBehaviour
    {
        public Image[] scores;
        public Text[] textScores;

        /// <summary>
        /// Each badge's x is aligned with its seat's fire position every time the panel is enabled;
        /// its local y and z stay.
        /// </summary>
        void OnEnable()
        {
            scores[0].transform.localPosition = new Vector3(Position.GetFirePositionUI(1).x, scores[0].transform.localPosition.y, scores[0].transform.localPosition.z);
            scores[1].transform.localPosition = new Vector3(Position.GetFirePositionUI(2).x, scores[1].transform.localPosition.y, scores[1].transform.localPosition.z);
            scores[2].transform.localPosition = new Vector3(Position.GetFirePositionUI(3).x, scores[2].transform.localPosition.y, scores[2].transform.localPosition.z);
            scores[3].transform.localPosition = new Vector3(Position.GetFirePositionUI(4).x, scores[3].transform.localPosition.y, scores[3].transform.localPosition.z);
            // Listening starts after the positions are set and stops in OnDisable, so a hidden
            // panel drops score events.
            EventCenter.Listen("room_match_update_score", OnEventUpdateScore);
            EventCenter.Listen("room_match_end", OnEventShowEnd);
            EventCenter.Listen("player_leave", OnEventPlayerLeave);
        }

        void OnDisable()
        {
            EventCenter.Ignore("room_match_update_score", OnEventUpdateScore);
            EventCenter.Ignore("room_match_end", OnEventShowEnd);
            EventCenter.Ignore("player_leave", OnEventPlayerLeave);
        }

        /// <summary>
        /// Each entry's sid maps to a relative seat, and seat 1 fills scores[0], so seats must fall
        /// within 1 to 4. Badges for seats missing from the list keep their current state.
        /// </summary>
        public void SetScore()
        {
            for (int i = 0; i < RoomMatch.inst._rankInfoList.Count; i++)
            {
                MsgRoomMatchInfo.RankData rank = RoomMatch.inst._rankInfoList[i];
                int loc = Position.GetRelativeSeat(rank.sid) - 1;
                scores[loc].gameObject.SetActive(true);
                textScores[loc].text = rank.sc.ToString();
            }
        }

        void OnEventPlayerLeave(params object[] arr)
        {
            // Uses only the seat id in arr[1]; the badge is hidden and its text reset to 0, so a
            // new player in that seat starts from a blank badge.
            int idx = (int) arr[0];
            int sid = (int) arr[1];
            int loc = Position.GetRelativeSeat(sid) - 1;
            scores[loc].gameObject.SetActive(false);
            textScores[loc].text = "0";
        }

        /// <summary>
        /// The arguments are the player index, rank and score, as Handler sends them; the badge
        /// shows the score, as SetScore does.
        /// </summary>
        private void OnEventUpdateScore(params object[] arr)
        {
            int idx = (int) arr[0];
            int rank = (int) arr[1];
            int score = (int) arr[2];

            // Resolves the seat through the player's seatId, unlike the other handlers, which
            // receive a seat id directly.
            int loc = Position.GetRelativeSeat(Game.players.Get(idx).seatId) - 1;
            scores[loc].gameObject.SetActive(true);
            textScores[loc].text = score.ToString();
        }

        private void OnEventShowEnd(params object[] arr)
        {
            // Deactivating also runs OnDisable, which drops all three subscriptions.
            gameObject.SetActive(false);
        }
    }
}
