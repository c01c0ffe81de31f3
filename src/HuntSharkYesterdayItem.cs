/*
 * One row of yesterday's ranking, styled like the damage rows.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkYesterdayItem : MonoBehaviour
    {
        public Image bg;
        public Image medal;
        public Text rank;
        public Image icon;
        public Text count;
        public Text userName;
        public Text score;

        public void Init(ActivityHuntShark.HurtItem hurtItem)
        {
            string bgSpriteName = "arena_lobby_card_blue";
            if (hurtItem.rank == 1)
                bgSpriteName = "arena_lobby_card_yellow";
            else if (hurtItem.rank == 2)
                bgSpriteName = "arena_lobby_card_purple";
            else if (hurtItem.rank == 3)
                bgSpriteName = "arena_lobby_card_green";
            bg.sprite = Asset.LoadSprite("atlas_arena_lobby", bgSpriteName);

            if (hurtItem.rank >= 1 && hurtItem.rank <= 3)
            {
                medal.gameObject.SetActive(true);
                rank.gameObject.SetActive(false);
                string spriteName = "common_medal_" + hurtItem.rank;
                medal.sprite = Asset.LoadSprite("atlas_common", spriteName);
            }
            else
            {
                medal.gameObject.SetActive(false);
                rank.gameObject.SetActive(true);
                // Any rank of 6 or above shows "6-10", while the player name is shown for every
                // rank.
                rank.text = hurtItem.rank >= 6 ? "6-10" : hurtItem.rank.ToString();
            }
            icon.sprite = Asset.LoadSprite("atlas_icon", hurtItem.itemIcon);
            count.text = "x" + hurtItem.itemCount.ToString();
            userName.text = hurtItem.userName;
            score.text = hurtItem.score.ToString();
        }
    }
}
