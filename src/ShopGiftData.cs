using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The gift store's packages of the last game_get_gift_store; null until it arrives, which hides
    /// the shop's gift tab.
    /// </summary>
    public class ShopGiftData
    {
        public static ShopGiftData inst = new ShopGiftData();

        public List<MsgGiftStore.Package> packages;
    }
}
