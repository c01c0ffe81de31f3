/*
 * Shows one leaderboard row: rank text, with a crown only for rank 1, score text, an Animator
 * value for moving up or down, and a background sprite that marks the local player's row.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class RoomMatchRankCell : MonoBehaviour
    {
        public Text textRank;
        public Text textScore;
        public Image cellBg;
        public Image crown;
        public Animator ani;

        public void SetRank(int rank)
        {
            crown.gameObject.SetActive(rank == 1);
            textRank.text = rank.ToString();
        }

        public void SetScore(int score)
        {
            textScore.text = score.ToString();
        }

        //aniType 1  向下 
        public void ShowUpAction()
        {
            ani.SetInteger("aniType", 2);
        }

        public void ShowDownAction()
        {
            ani.SetInteger("aniType", 1);
        }

        public void SetMyPicture(int type)
        {
            // 0 restores the yellow background; any other value, such as the 1 RoomMatchRank
            // passes, selects the red one for the local player's row.
            if (type == 0)
            {
                cellBg.sprite = Asset.LoadSprite("atlas_match", "match_img_ranking_yellow");
            }
            else
            {
                cellBg.sprite = Asset.LoadSprite("atlas_match", "match_img_ranking_red");
            }
        }
    }
}
