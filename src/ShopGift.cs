/*
 * Gift tab view created by Shop under its anchor. On start it requests the gift shelves from the
 * server and renders any packages already cached in ShopGiftData. It renders again each time
 * get_gift_store fires while it is enabled. When Shop has set scrollToCrystal, a delayed call
 * shifts the scroll view to one particular package.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fish
{
    public class ShopGift : MonoBehaviour
    {
        public UIScrollView scrollView;

        public bool scrollToCrystal = false;
        void Start()
        {
            NetSender.SendFishMsg("game", "get_gift_store_shelves");
            // Renders cached data at once instead of waiting for the server reply. It returns
            // early while packages is still null.
            OnEvtGiftStore(null);

            if (scrollToCrystal == true)
            {
                // Delayed by 0.2 seconds so the items built just above exist before the position
                // is changed.
                Invoke("ScrollToCrystal", 0.2f);
            }
        }

        void ScrollToCrystal()
        {
            // Finds the first package with the fixed description. If none matches, index ends at
            // data.Count.
            int index = 0;
            var data = ShopGiftData.inst.packages;
            int max = data.Count;
            for ( ; index < max; index++)
            {
                if (data[index].desc == "锻造水晶")
                {
                    break;
                }
            }
            var rt = scrollView.GetComponent<RectTransform>();
            // The offset is capped at width minus 840. With sizeDelta.x 1500 and index 5, Min(660,
            // 1090) gives 660, so x becomes -660.
            rt.anchoredPosition = new Vector2(-Mathf.Min(rt.sizeDelta.x - 840, index * 218),  rt.anchoredPosition.y);
        }
        
        void OnEnable()
        {
            EventCenter.Listen("get_gift_store", OnEvtGiftStore);
        }

        void OnDisable()
        {
            EventCenter.Ignore("get_gift_store", OnEvtGiftStore);
        }

        void OnEvtGiftStore(object[] arr)
        {
            if (ShopGiftData.inst.packages == null)
            {
                return;
            }

            var data = ShopGiftData.inst.packages;
            // Clears the old items, then copies one item per package, so a repeated event rebuilds
            // the list rather than adding to it.
            scrollView.Clear(false);
            for (int i = 0, max = data.Count; i < max; i++)
            {
                scrollView.Copy(i).GetComponent<ShopGiftItem>().SetData(data[i]);
            }
            NetSender.SendFishMsg("game", "get_privilege_add_ratio_info");
        }
    }
}
