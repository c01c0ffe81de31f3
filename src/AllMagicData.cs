/*
 * Shared holder for magic box info, rewards and the last draw result.
 */
using Fish;
using UnityEngine;

public class AllMagicData
{
    public static AllMagicData inst;

    
    public MsgMagicBoxInfo msgMagicBoxInfo;
    public MsgMagicRewardList msgMagicRewardList;
    public MsgMagicSlotResult msgMagicSlotResult;
    
}
