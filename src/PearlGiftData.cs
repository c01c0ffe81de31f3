/*
 * Holds the pearl gift activity state in one static instance, PearlGiftData.inst, which the pearl
 * buttons and window read and write.
 */
using Fish;
using UnityEngine;

public class PearlGiftData
{
    public static readonly bool isLeft = false;
    public static PearlGiftData inst = new PearlGiftData();
    public bool isShowDock;
    public int lobbyCountDown;
    public MsgPearlGiftTaskInfo msgPearlGiftTaskInfo;
    /// <summary>
    /// Latest task state from a pearl drop, ahead of what the bar shows.
    /// </summary>
    public MsgPearlGiftTaskInfo fishCreatePearl;
    public MsgPearlPresentReward msgPearlPresentReward;
    public MsgPearlBankruptGift msgPearlBankruptGift;
    public MsgPearlBankruptFreeGift msgPearlBankruptFreeGift;
    public bool isOpenBankruptGift = false;
    public bool isNeedShowRoleMain;//false--不需要显示roleMain
}
