/*
 * Shows the in-game pearl gift window: a progress bar of pearls collected against the required
 * count, the next reward's icon, count and tooltip, and the activity's remaining time. RefreshUI
 * reads everything from PearlGiftData.inst.msgPearlGiftTaskInfo when the window is enabled and
 * again on each ZHENZHU_UPDATE_TASK event, and it restarts the one-second countdown repeat.
 * ZHENZHU_UPDATE_SLIDER, raised by PearlGiftBtn while its bar animates, carries a bar value that
 * is copied onto this slider. Both listeners and the repeat are removed on disable.
 */
using Fish;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System;

public class ActivityPearlGiftBoxGame : WindowBase
{
    public Slider _slider;
    private GameObject sliderEffect;
    public Text sliderText;
    public Image rewardIcon;
    string gzItemName = "gangzhu";
    public Text countDownText;
    /// <summary>
    /// Seconds left, loaded from countdown_sec on each refresh and then decremented only here; the
    /// shared data is not written back.
    /// </summary>
    int numRemain;
    float currentNum;
    float requireNum;

    private void RefreshUI(params object[] arr)
    {
        // With no task message yet, the refresh is skipped and the bar, icon and countdown keep
        // what they showed.
        if (PearlGiftData.inst.msgPearlGiftTaskInfo == null)
        {
            return;
        }
        currentNum = PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.current_peal_count;
        requireNum = PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.require_peal_count;
        // Both counts are floats, so this is a true fraction, e.g. 30 of 120 pearls gives 0.25;
        // Slider keeps its value within its min and max.
        _slider.value = currentNum / requireNum;
        if (sliderEffect == null)
        {
            sliderEffect = _slider.transform.Find("Fill Area/Fill/activity_pearlgift_game_jdt").gameObject;
        }
        // The glow child scales at 0.52 of its width per unit of fill, so a full bar gives an x
        // scale of 0.52.
        sliderEffect.transform.localScale = new Vector3(_slider.value*0.52f, 1f, 1f);
        sliderText.text = $"{Mathf.FloorToInt(_slider.value * 100)}%";
        string itemName = PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.items[0].name;
        // Three item names get a different sprite further below, which replaces the one loaded
        // here.
        rewardIcon.sprite = Asset.LoadSprite("atlas_icon", itemName == gzItemName ? "icon_ballinko" : Config.GetItemIcon(itemName));
        int itemNum = PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.items[0].count;
        // Counts of 0 or 1 show no number.
        rewardIcon.transform.Find("txt_num").GetComponent<Text>().text = itemNum <= 1 ? "" : Utils.AbbrWan(itemNum);
        ActivityTipsPointer tips = rewardIcon.GetComponent<ActivityTipsPointer>();
        if (itemName == gzItemName)
        {
            tips.title = Config.Str("string_xingyuntanqiu");
            tips.desc = Config.Str("string_xingyuntanqiumiaoshu");
        }
        else
        {
            var item = Utils.GetItem(itemName);
            if (item != null)
            {
                tips.title = Config.Str(item.itemName);
                tips.desc = Config.Str(item.itemDesc);
            }
        }
        // These checks run after the tooltip is filled, so for item:13104 only the title changes
        // and the item table's description stays.
        if (itemName == "item:13104")
        {
            rewardIcon.sprite = Asset.LoadSprite("atlas_icon", "icon_fury_none");
            tips.title = Config.Str("string_kuangbao");
        }
        else if (itemName == "user:chip")
        {
            rewardIcon.sprite = Asset.LoadSprite("atlas_icon", "icon_gold3");
        }
        else if (itemName == "user:diamond")
        {
            rewardIcon.sprite = Asset.LoadSprite("atlas_icon", "icon_diamond3");
        }
        numRemain = PearlGiftData.inst.msgPearlGiftTaskInfo.countdown_sec;
        // Cancelling first keeps one repeat running; the first tick fires at once, so the label
        // updates immediately and also takes a second off.
        CancelInvoke("CountDownFunc");
        InvokeRepeating("CountDownFunc", 0, 1f);
    }
    private void OnEnable()
    {
        RefreshUI();
        EventCenter.Listen("ZHENZHU_UPDATE_TASK", RefreshUI);
        EventCenter.Listen("ZHENZHU_UPDATE_SLIDER", UpdateSlider);
    }

    private void OnDisable()
    {
        EventCenter.Ignore("ZHENZHU_UPDATE_TASK", RefreshUI);
        EventCenter.Ignore("ZHENZHU_UPDATE_SLIDER", UpdateSlider);
        CancelInvoke("CountDownFunc");
    }
    public void OnCloseFunc()
    {
        CloseWindow();
    }
    void CountDownFunc()
    {
        if (numRemain <= 0)
        {
            return;
        }
        // Decrementing first means the first tick shows one second less than received: 90061
        // becomes 90060, shown as 1 day and 01:01:00.
        numRemain--;
        int second = numRemain % 60;
        int minute = numRemain / 60 % 60;
        int hour = numRemain / 3600 % 24;
        int day = numRemain / 86400;
        string text = (hour < 100) ?
                    string.Format("剩余时间：{0}天{1:D2}:{2:D2}:{3:D2}", day, hour, minute, second) :
                    string.Format("剩余时间：{0}天{0}:{1:D2}:{2:D2}", day, hour, minute, second);
        // The literal prefix and day marker in the format strings are replaced by localized text
        // from Config.
        text = text. Replace("剩余时间", Config.Str("string_zhenzhuwanfashuoming4")). Replace("天", Config.Str("string_zhenzhuwanfashuoming5"));
        countDownText.text = text;
    }
    private void UpdateSlider(params object[] arr)
    {
        if(arr.Length>0)
        {
            // The argument must be a boxed float; only the bar and percentage change here, not the
            // glow scale.
            _slider.value = (float)arr[0];
            sliderText.text = $"{Mathf.FloorToInt(_slider.value * 100)}%";
        }
    }
}
