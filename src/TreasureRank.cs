/*
 * Shows rank badges for up to four seats. Seat ids 1 to 4 map to array index seatId - 1. Badges
 * for seats 1 and 2 are placed 150 units above their fire positions and those for seats 3 and 4
 * 150 units below. Hiding a badge resets its text to "0".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// 藏宝图排名
    /// </summary>
    public class TreasureRank : MonoBehaviour
    {
        public Image[] images;
        public Text[] textRanks;
        // Start is called before the first frame update
        void Start()
        {
            // Each badge is positioned once from its seat's fire position.
            images[0].transform.localPosition = new Vector3(Position.GetFirePositionUI(1).x, Position.GetFirePositionUI(1).y + 150);
            images[1].transform.localPosition = new Vector3(Position.GetFirePositionUI(2).x, Position.GetFirePositionUI(2).y + 150);
            images[2].transform.localPosition = new Vector3(Position.GetFirePositionUI(3).x, Position.GetFirePositionUI(3).y - 150);
            images[3].transform.localPosition = new Vector3(Position.GetFirePositionUI(4).x, Position.GetFirePositionUI(4).y - 150);
        }

        /// <summary>
        /// A seatId outside 1 to 4 indexes past the arrays and throws.
        /// </summary>
        public void SetRank(int seatId,int rank)
        {
            images[seatId - 1].gameObject.SetActive(true);
            textRanks[seatId - 1].text = rank.ToString();
        }

        public void HideRank(int seatId)
        {
            images[seatId - 1].gameObject.SetActive(false);
            textRanks[seatId - 1].text = "0";
        }

        public void HideAllRank()
        {
            // Both arrays must hold at least four entries.
            for (int i = 0; i < 4; i++)
            {
                images[i].gameObject.SetActive(false);
                textRanks[i].text = "0";
            }
        }
    }
}
