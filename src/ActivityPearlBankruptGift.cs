/*
 * A window that shows two gift offers from PearlGiftData.inst.msgPearlBankruptGift: a paid gift at
 * index 0, and a free gift at index 1 that stays locked until the paid one reaches its buy limit.
 * OnEnable subscribes to four EventCenter events and, if gift data is already there, draws the UI
 * and starts a half-second countdown refresh; OnDisable removes both. Buying goes either to the
 * store or, after a confirmation, to a direct order, and the result comes back as an event that
 * shows the rewards. The storeNeedCheckUnlock flag ties a buy result to the next reward-animation
 * event, which then plays the unlock effect once.
 */
using Fish;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ActivityPearlBankruptGift : WindowBase
{
    /// <summary>
    /// Holds the last countdown value read in RefrushTime and is used only to format the timer
    /// text.
    /// </summary>
    private int remainTime;
    public Text timeText;
    public GameObject gift1;
    public GameObject gift2;
    public GameObject img_lock;
    public GameObject effect_guan;
    public GameObject effect_kai;

    /// <summary>
    /// Set by ShowBuyResult and cleared by ShakeUnLock, so the unlock effect reacts only to the
    /// reward animation that follows a purchase.
    /// </summary>
    private bool storeNeedCheckUnlock;

    private void OnEnable() 
    {
        EventCenter.Listen("ZHENZHU_BANKRUPT_GIFTINFO", SetDataRefreshUI);
        EventCenter.Listen("ZHENZHU_BANKRUPT_BUY_SUCCESS", ShowBuyResult);
        EventCenter.Listen("ZHENZHU_BANKRUPT_FREE_SUCCESS", ShowFreeResult);
        EventCenter.Listen("lottery_reward_ani_finish", ShakeUnLock);

        // RefreshUI indexes giftList directly, so both checks must pass first; otherwise the
        // window waits for the ZHENZHU_BANKRUPT_GIFTINFO event to draw itself.
        if (PearlGiftData.inst.msgPearlBankruptGift != null && PearlGiftData.inst.msgPearlBankruptGift.giftList != null)
        {
            RefreshUI();

            // Cancelling first keeps a single repeating timer; without it, each re-enable would
            // add another. A first delay of 0 fills the timer text at once.
            CancelInvoke("RefrushTime");
            InvokeRepeating("RefrushTime", 0, 0.5f);
        }
    }

    //关闭界面，移除监听
    private void OnDisable()
    {
        EventCenter.Ignore("ZHENZHU_BANKRUPT_GIFTINFO", SetDataRefreshUI);
        EventCenter.Ignore("ZHENZHU_BANKRUPT_BUY_SUCCESS", ShowBuyResult);
        EventCenter.Ignore("ZHENZHU_BANKRUPT_FREE_SUCCESS", ShowFreeResult);
        EventCenter.Ignore("lottery_reward_ani_finish", ShakeUnLock);

        CancelInvoke("RefrushTime");
    }

    /// <summary>
    /// Handler for ZHENZHU_BANKRUPT_GIFTINFO: it redraws and restarts the timer, just as OnEnable
    /// does once the data exists.
    /// </summary>
    private void SetDataRefreshUI(params object[] arr)
    {
        RefreshUI();

        CancelInvoke("RefrushTime");
        InvokeRepeating("RefrushTime", 0, 0.5f);
    }

    /// <summary>
    /// Expects at least two gifts, each with at least three rewards, one for each slot. The
    /// remaining-uses text is limit minus bought, e.g. limit 1 and count 0 gives "1/1". Only gift1
    /// gets a price text.
    /// </summary>
    private void RefreshUI(params object[] arr)
    {
        List<MsgPearBankruptGiftInfo> giftList = PearlGiftData.inst.msgPearlBankruptGift.giftList;

        SetImageSprite(gift1.transform.Find("reward1"), giftList[0].list[0].name, giftList[0].list[0].count);
        SetImageSprite(gift1.transform.Find("reward2"), giftList[0].list[1].name, giftList[0].list[1].count);
        SetImageSprite(gift1.transform.Find("reward3"), giftList[0].list[2].name, giftList[0].list[2].count);

        gift1.transform.Find("txt_timeUse").GetComponent<Text>().text = string.Format("{0}/{1}", giftList[0].buy_limit - giftList[0].buy_count, giftList[0].buy_limit);
        gift1.transform.Find("btn_buy/txt_price").GetComponent<Text>().text = "" + giftList[0].exchange_count;


        SetImageSprite(gift2.transform.Find("reward1"), giftList[1].list[0].name, giftList[1].list[0].count);
        SetImageSprite(gift2.transform.Find("reward2"), giftList[1].list[1].name, giftList[1].list[1].count);
        SetImageSprite(gift2.transform.Find("reward3"), giftList[1].list[2].name, giftList[1].list[2].count);

        gift2.transform.Find("txt_timeUse").GetComponent<Text>().text = string.Format("{0}/{1}", giftList[1].buy_limit - giftList[1].buy_count, giftList[1].buy_limit);

        //购买过了灰态显示
        if (giftList[0].buy_count >= giftList[0].buy_limit)
        {
            //gift1
            Utils.SetGray(gift1.transform.Find("btn_buy").GetComponent<Image>());
            // Once the paid gift is sold out, its button, icon and price are grayed and the lock
            // hides; RefreshUI never reverts this.
            Utils.SetGray(gift1.transform.Find("btn_buy/Image").GetComponent<Image>());
            Utils.SetGray(gift1.transform.Find("btn_buy/txt_price").GetComponent<Text>());
            //免费锁不显示
            img_lock.SetActive(false);
        }
      
    }

    /// <summary>
    /// The icon comes from atlas_icon through the config lookup. Counts of 0 or 1 show no number
    /// and larger ones are abbreviated. The ActivityTipsPointer on imgTran is written without a
    /// null check, so every slot needs one.
    /// </summary>
    private void SetImageSprite(Transform imgTran, string name, int count = 0) 
    {
        imgTran.Find("icon").GetComponent<Image>().sprite = Asset.LoadSprite(@"atlas_icon", Config.GetItemIcon(name));

        imgTran.Find("txt_num").GetComponent<Text>().text = count <= 1 ? "" : Utils.AbbrWan(count);

        var lt = imgTran.GetComponent<ActivityTipsPointer>();
        var item = Utils.GetItem(name);
        if (item != null)
        {
            // This one item takes its tooltip from dedicated strings rather than from its config
            // entry.
            if (name == "item:13511")
            {
                lt.title = Config.Str("string_yijilibao_siseshuijing");
                lt.desc = Config.Str("string_yijilibao_siseshuijingmiaoshu");
            }
            else
            {
                lt.title = Config.Str(item.itemName);
                lt.desc = Config.Str(item.itemDesc);
            }
        }
        
        // These checks run after the config lookup, so they replace the icon loaded above;
        // item:13104 also overrides the title.
        if (name == "item:13104")
        {
            imgTran.Find("icon").GetComponent<Image>().sprite = Asset.LoadSprite(@"atlas_icon", "icon_fury_none");
            lt.title = Config.Str("string_kuangbao");
        }
        else if (name == "user:chip") 
        {
            imgTran.Find("icon").GetComponent<Image>().sprite = Asset.LoadSprite(@"atlas_icon", "icon_gold3");
        }
        else if (name == "user:diamond")
        {
            imgTran.Find("icon").GetComponent<Image>().sprite = Asset.LoadSprite(@"atlas_icon", "icon_diamond3");
        }
    }

    /// <summary>
    /// Clears the open flag; if isNeedShowRoleMain was set, it is reset before dole_main opens, so
    /// that follow-up popup shows only once.
    /// </summary>
    public void OnCloseFunc() 
    {
        CloseWindow();
        PearlGiftData.inst.isOpenBankruptGift = false;

        if (PearlGiftData.inst.isNeedShowRoleMain)
        {
            PearlGiftData.inst.isNeedShowRoleMain = false;
            Popup.Show("ui_dole", "dole_main");
        }
    }

    public void OnBuyFunc() 
    {
        if (PearlGiftData.inst != null && PearlGiftData.inst.msgPearlBankruptGift != null) 
        {
            // If conch is below gift 0's price, the purchase goes through the store; otherwise a
            // confirmation runs and its OK callback sends OrderTransaction. E.g. conch 50 against
            // price 60 takes the store path.
            if (HandlerPlayerProperty.inst.conch < PearlGiftData.inst.msgPearlBankruptGift.giftList[0].exchange_count)
            {
                StoreEx.inst.Buy(PearlGiftData.inst.msgPearlBankruptGift.giftList[0].product_id, "", "遗迹礼包", PearlGiftData.inst.msgPearlBankruptGift.giftList[0].exchange_count);
            }
            else 
            {
                MessageBox.Inst.Show(() =>
                {
                    NetSender.OrderTransaction(PearlGiftData.inst.msgPearlBankruptGift.giftList[0].product_id);

                }, null, string.Format("您确定消耗{0}点券\n购买遗迹礼包吗？", PearlGiftData.inst.msgPearlBankruptGift.giftList[0].exchange_count));
            }
        }
    }

    public void OnFreeBuyFunc()
    {
        if (PearlGiftData.inst == null || PearlGiftData.inst.msgPearlBankruptGift == null)
            return;

        // While the paid gift still has uses left, tapping the free gift only shakes the lock;
        // once it is sold out, the claim is sent with gift 1's product id.
        if (PearlGiftData.inst.msgPearlBankruptGift.giftList[0].buy_count < PearlGiftData.inst.msgPearlBankruptGift.giftList[0].buy_limit)
        {
            ShakeLock();
        }
        else 
        {
            NetSender.FinishPearlBkrpFreeGift("game", "peal_present_free_discount_rewards", PearlGiftData.inst.msgPearlBankruptGift.giftList[1].product_id);
        }
    }

    /// <summary>
    /// Reads the reward list from arr[1] and the artifact addition from arr[0], and arms the flag
    /// that ShakeUnLock checks.
    /// </summary>
    private void ShowBuyResult(params object[] arr) 
    {
        List<MsgGiftItem> list = (List<MsgGiftItem>)arr[1];
        storeNeedCheckUnlock = true;
        MsgArtifactAddition artifactAddon = arr.Length > 0 ? (MsgArtifactAddition)arr[0] : null;
        GameReward.Inst.ShowReward(list, artifactAddon);
    }

    /// <summary>
    /// Rebuilds gift 1's configured rewards as item ids with counts and shows them. It then raises
    /// ZHENZHU_BANKRUPT_FINISH_GIFT and destroys the window.
    /// </summary>
    private void ShowFreeResult(params object[] arr)
    {
        List<MsgGiftItem> list = new List<MsgGiftItem>();
        for (int i = 0; i < PearlGiftData.inst.msgPearlBankruptGift.giftList[1].list.Count; i++)
        {
            MsgGiftItem gift = new MsgGiftItem(Config.GetItemId(PearlGiftData.inst.msgPearlBankruptGift.giftList[1].list[i].name), PearlGiftData.inst.msgPearlBankruptGift.giftList[1].list[i].count);
            list.Add(gift);
        }

        GameReward.Inst.ShowReward(list, null);

        EventCenter.Trigger("ZHENZHU_BANKRUPT_FINISH_GIFT");
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the countdown held in the data without changing it. E.g. 3725 gives 3725/3600=1,
    /// (3725/60)%60=2, 3725%60=5, so "01:02:05"; at zero or below, the window is destroyed.
    /// </summary>
    private void RefrushTime() 
    {
        if (PearlGiftData.inst.msgPearlBankruptGift.countdown <= 0)
        {
            Destroy(gameObject);

            timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
            return;
        }

        remainTime = PearlGiftData.inst.msgPearlBankruptGift.countdown;
        timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainTime / 3600, (remainTime / 60) % 60, remainTime % 60);    
    }

    /// <summary>
    /// Stops running actions, then hides the lock and switches effect_guan off and on to replay it.
    /// After 0.1 s the lock shows again, so it blinks.
    /// </summary>
    private void ShakeLock() 
    {        
        gameObject.StopAllActions();
        gameObject.RunAction(GAction.Sequence(GAction.CallFunc(() =>
        {
            Fish.Audio.PlayEffect("activity_pearlgift_freegift_lock");
            img_lock.SetActive(false);
            effect_guan.SetActive(false);
            effect_guan.SetActive(true);
        }),
        GAction.DelayTime(0.1f),
        GAction.CallFunc(() =>
        {
            img_lock.SetActive(true);
        })));
    }

    /// <summary>
    /// The flag is cleared before the sold-out check, so only the first animation event after a buy
    /// is considered; the unlock effect plays only if the paid gift is sold out.
    /// </summary>
    private void ShakeUnLock(params object[] arr )
    {
        if (!storeNeedCheckUnlock)
            return;

        storeNeedCheckUnlock = false;

        if (PearlGiftData.inst.msgPearlBankruptGift.giftList[0].buy_count >= PearlGiftData.inst.msgPearlBankruptGift.giftList[0].buy_limit)
        {
            Fish.Audio.PlayEffect("activity_pearlgift_freegift_unlock");
            img_lock.SetActive(false);
            effect_kai.SetActive(true);
        }
    }
}
