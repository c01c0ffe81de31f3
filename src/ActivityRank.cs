/*
 * Shows a rank as a medal sprite for 1–3, as plain text for other ranks, or as the optional
 * outRank marker for -1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace Fish
{
    public class ActivityRank : MonoBehaviour
    {
        public Image imgMedal;
        public Text txtRank;
        public GameObject outRank;

        public void SetRank(int rank)
        {
            if (rank == -1)//没有排名
            {
                imgMedal.gameObject.SetActive(false);
                txtRank.gameObject.SetActive(false);
                // outRank is optional; when it is unassigned, an unranked entry shows nothing.
                if (outRank != null)
                {
                    outRank.SetActive(true);
                }
            }
            else
            {
                // Values other than -1 that fall outside 1–3, such as 0 or 12, take the text
                // branch.
                if (rank >= 1 && rank <= 3)
                {
                    imgMedal.gameObject.SetActive(true);
                    txtRank.gameObject.SetActive(false);
                    if (outRank != null)
                    {
                        outRank.SetActive(false);
                    }
                    // Rank 2 loads "common_medal_2" from the common atlas.
                    string imageName = string.Format("common_medal_{0}", rank);
                    imgMedal.sprite = Asset.LoadSprite("atlas_common", imageName);
                }
                else
                {
                    imgMedal.gameObject.SetActive(false);
                    txtRank.gameObject.SetActive(true);
                    if (outRank != null)
                    {
                        outRank.SetActive(false);
                    }
                    txtRank.text = rank.ToString();
                }
            }
        }
    }
}
