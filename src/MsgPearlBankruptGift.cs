/*
 * Two field-only shapes outside the Fish namespace. The paid form adds a gift list to the
 * countdown and present.
 */
using Fish;

//破産ギフトパック
public class MsgPearlBankruptGift
{
    public int countdown;
    public SmBankruptPresent bankrupt_present;
    public System.Collections.Generic.List<MsgPearBankruptGiftInfo> giftList;
}

//免費破産ギフトパック
public class MsgPearlBankruptFreeGift
{
    public int countdown;
    public SmBankruptPresent bankrupt_present;
}
