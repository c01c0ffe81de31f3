/*
 * One slot in a magic box grid. InitMagicItem fills its tooltip, icon, icon size and count from a
 * rewardItem. For positions 15 and 16 it only grays the slot and hides the matching light when the
 * round has ended or the slot was used. The mask shows for an ended round or a used slot.
 * ShowEffectFunc and ShowSplashFunc both replay objEffect and differ only in whether effectLizhi
 * is shown.
 */
using Fish;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MagicItem : MonoBehaviour
{
    public ActivityMagicTipsPointer _pointer;
    public Image img_item;
    public Image img_light;
    public Image mask;
    public Text countText;

    public GameObject objEffect;
    public GameObject effectLizhi;

    /// <summary>
    /// Icon sizes by kind: wings 90x50, coins and diamonds 80x80, items below id 3111 60x60, other
    /// items 70x70.
    /// </summary>
    private Vector2 wingSize = new Vector2(90.0f, 50.0f);
    private Vector2 normalSize = new Vector2(70.0f, 70.0f);
    private Vector2 chipSize = new Vector2(80.0f, 80.0f);
    private Vector2 itemSize = new Vector2(60.0f, 60.0f);
    public void InitMagicItem(rewardItem itemInfo, bool hasUsed = false)
    {
        Config.Item item = Utils.GetItem(itemInfo.reward.name);
        if (item != null)
        {
            _pointer.title = Config.Str(item.itemName);
            _pointer.desc = Config.Str(item.itemDesc).Replace("|", "\n");

            // Positions 15 and 16 keep their prefab art; no icon or count is written, and they can
            // only be grayed below.
            if (itemInfo.pos != 16 && itemInfo.pos != 15)
            {
                Sprite itemIcon = null;
                if (itemInfo.reward.name.StartsWith("item:1"))
                {
                    // The id is the text after the six-character prefix "item:1", e.g. "item:13905"
                    // gives 3905.
                    int itemId = int.Parse(itemInfo.reward.name.Substring(6, itemInfo.reward.name.Length - 6));
                    // Ids 3901 to 3910 are drawn from atlas_wing as "wing_"+id, e.g. 3905 loads
                    // wing_3905.
                    if (itemId > 3900 && itemId < 3911)
                    {
                        img_item.rectTransform.sizeDelta = wingSize;
                        itemIcon = Asset.LoadSprite("atlas_wing", "wing_" + itemId);
                    }
                    else
                    {
                        // For this id, both the icon name on the config item and the tooltip title
                        // are replaced.
                        if (itemId == ItemID.ITEM_MULTI)
                        {
                            item.icon = "icon_fury_none";
                            _pointer.title = "狂暴";
                        }
                        if (itemId < 3111)
                        {
                            img_item.rectTransform.sizeDelta = itemSize;
                        }
                        else
                        {
                            img_item.rectTransform.sizeDelta = normalSize;
                        }
                        itemIcon = Asset.LoadSprite("atlas_icon", item.icon);
                    }
                }
                else
                {
                    // Any name not starting with "item:1" gets the diamond icon for user:diamond
                    // and the gold icon otherwise.
                    img_item.rectTransform.sizeDelta = chipSize;
                    itemIcon = Asset.LoadSprite("atlas_icon", itemInfo.reward.name == "user:diamond" ? "icon_diamond2" : "icon_gold2");
                }
                // If the sprite fails to load, the image is hidden rather than left showing an old
                // sprite.
                if (itemIcon != null)
                {
                    img_item.sprite = itemIcon;
                    img_item.gameObject.SetActive(true);
                }
                else
                {
                    img_item.gameObject.SetActive(false);
                }

                countText.text = GetCount(itemInfo.reward.name, item.itemId, itemInfo.reward.count);
                countText.gameObject.SetActive(true);
            }
            else
            {
                // Grays every child Image except those named "mask", then hides the sibling light
                // named "img_light_pos" plus the position.
                if (AllMagicData.inst.msgMagicBoxInfo.isRoundEnd || hasUsed)
                {
                    Image[] arrImages = transform.GetComponentsInChildren<Image>();
                    for (int i = 0; i < arrImages.Length; i++)
                    {
                        if (arrImages[i].name != "mask")
                        {
                            Utils.SetGray(arrImages[i]);
                        }
                    }

                    Transform light = transform.parent.Find("img_light_pos" + itemInfo.pos);
                    if (light)
                    {
                        light.gameObject.SetActive(false);
                    }

                }
            }
        }
        // An ended round shows the mask whatever hasUsed is.
        if (AllMagicData.inst.msgMagicBoxInfo.isRoundEnd)
        {
            this.mask.gameObject.SetActive(true);
        }
        else
        {
            mask.gameObject.SetActive(hasUsed);
        }
    }

    private void Start()
    {
        
    }

    private void Update()
    {

    }

    /// <summary>
    /// Currencies are abbreviated. Ids 3901 to 3999 show whole days from count/24, e.g. 72 gives
    /// "3天" and 30 gives "1天". A count of 1 shows nothing, and anything else shows the plain
    /// number.
    /// </summary>
    string GetCount(string type, int itemId, int count)
    {
        if (type == "user:diamond" || type == "user:chip")
        {
            return Utils.AbbrWan(count);
        }
        if (itemId >= 3901 && itemId <= 3999)
        {
            return (count / 24) + "天";
        }
        if (count == 1)
        {
            return "";
        }
        return "" + count;
    }

    /// <summary>
    /// Switching an active effect off and on restarts it from the beginning.
    /// </summary>
    public void ShowEffectFunc() 
    {
        effectLizhi.SetActive(true);
        if (objEffect.activeInHierarchy)
        {
            objEffect.SetActive(false);
            objEffect.SetActive(true);
        }
        else
        {
            objEffect.SetActive(true);
        }
    }

    public void ShowSplashFunc()
    {
        effectLizhi.SetActive(false);
        if (objEffect.activeInHierarchy)
        {
            objEffect.SetActive(false);
            objEffect.SetActive(true);
        }
        else
        {
            objEffect.SetActive(true);
        }
    }
}
