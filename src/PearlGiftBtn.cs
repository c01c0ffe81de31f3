/*
 * Runs the pearl gift button in the game scene: a bar of pearls toward the next reward, an
 * animation when pearls drop from fish, reward claiming, and the activity countdown. State lives
 * in PearlGiftData.inst, where msgPearlGiftTaskInfo holds the count the bar shows and
 * fishCreatePearl the newer count from the latest drop. ShowAddAnim steps the bar from the first
 * to the second over about half a second, then StopAddNumAnim copies the new count into
 * msgPearlGiftTaskInfo and redraws. After an item reward, the animation waits for the reward
 * popup's lottery_reward_ani_finish event. Listeners are attached only in the game scene.
 */
using Fish;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PearlGiftBtn : MonoBehaviour
{
    /// <summary>
    /// Panel with the percentage; hidden 1.5 seconds after a refresh unless the bar is full.
    /// </summary>
    public GameObject precentObj;
    public GameObject activityOverObj;
    public Text showAddNumText;
    public Text showPrecent;
    public Slider _slider;
    private GameObject sliderEffect;
    public TextMeshProUGUI countDownText;
    public GameObject sliderAddnumEffect;

    /// <summary>
    /// The in-game pearl window opened from this button; while it is set, each bar step is
    /// forwarded to it through ZHENZHU_UPDATE_SLIDER.
    /// </summary>
    private GameObject game_pearlActivity;
    /// <summary>
    /// Records whether OnEnable attached the listeners, so OnDisable removes them only when they
    /// were added.
    /// </summary>
    private bool hasListen = false;
    /// <summary>
    /// Set when an item reward popup is shown; while true ShowAddAnim does nothing, and
    /// CheckContinueSetNum clears it after the popup's animation ends.
    /// </summary>
    private bool storeOpenReward;
    /// <summary>
    /// to and from are the target and start pearl counts, deltaAdd the step per 0.02-second tick,
    /// storeAdd the running value, and duration the half-second length of the bar animation.
    /// </summary>
    private float to, from, deltaAdd, storeAdd, duration = 0.5f;
    private string gzItemName = "gangzhu";
    /// <summary>
    /// Countdown value as it was before the current tick's decrement.
    /// </summary>
    int storeTime;

    public void OnBtnPearlGift()
    {
        BI.Inst.ReportBiJustOnce(120211);
        if (Game.playing)
        {
            // During play, a countdown already at 0 ends the activity at once instead of opening
            // the window; outside play the lobby version of the popup opens.
            if (PearlGiftData.inst.msgPearlGiftTaskInfo != null && PearlGiftData.inst.msgPearlGiftTaskInfo.countdown_sec<= 0)
            {
                activityOverObj.SetActive(false);
                if (game_pearlActivity)
                {
                    game_pearlActivity.SetActive(false);
                }
                EventCenter.Trigger("ZHENZHU_ACTIVITY_OVER");
            }
            else
            {
                // Kept so bar steps and the activity's end can reach the open window.
                game_pearlActivity = Popup.Show("ui_activity_pearlgift", "activity_pearlgift_game");
            }
        }
        else
        {
			Popup.Show("ui_activity_pearlgift", "activity_pearlgift");
		}
    }
    public void OnBtnGetCurrentReward()
    {
        NetSender.FinishPearlTask("game", "peal_present_reward", PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.task_id);
        // Hides the "ready to claim" frame, which RefreshPercentUI shows when the bar is full.
        transform.Find("progress_bg/img_icon_bg/jinkuang").gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        if (Global.currentScene == "game")
        {
            EventCenter.Listen("ZHENZHU_CREATE", CreateZhenzhu);
            EventCenter.Listen("ZHENZHU_FINISH_TASK", FinishZhenzhuTask);
            EventCenter.Listen("ZHENZHU_ENTER_FINISH_TASK", ShowAddAnim);
            EventCenter.Listen("lottery_reward_ani_finish", CheckContinueSetNum);
            EventCenter.Listen("ZHENZHU_UPDATE_TASK", RefreshPercentUI);
            hasListen = true;
            // isLeft is a constant false, so the button sits 40 units left and both panels are
            // placed to its left, at -150 and -132.
            transform.localPosition = PearlGiftData.isLeft ? Vector3.zero : new Vector3(-40f, 0f, 0f);
            precentObj.transform.localPosition = PearlGiftData.isLeft ? new Vector3(150f, -4f, 0f) : new Vector3(-150f, -4f, 0f);
            Transform img_bg = activityOverObj.transform.Find("img_bg");
            img_bg.localPosition = PearlGiftData.isLeft ? new Vector3(132f, -4f, 0f) : new Vector3(-132f, -4f, 0f);
            // Draws the bar at once and starts the countdown repeat.
            RefreshPercentUI();
        }
        else
        {
            // Outside the game scene no listeners are attached and the percentage panel stays
            // hidden.
            precentObj.SetActive(false);
        }
    }
    private void OnDisable()
    {
        if (hasListen)
        {
            EventCenter.Ignore("ZHENZHU_CREATE", CreateZhenzhu);
            EventCenter.Ignore("ZHENZHU_FINISH_TASK", FinishZhenzhuTask);
            EventCenter.Ignore("ZHENZHU_ENTER_FINISH_TASK", ShowAddAnim);
            EventCenter.Ignore("lottery_reward_ani_finish", CheckContinueSetNum);
            EventCenter.Ignore("ZHENZHU_UPDATE_TASK", RefreshPercentUI);
            hasListen = false;
            CancelInvoke("PearlCountDownFunc");
        }
    }

    void CreateZhenzhu(params object[] arr)
    {
        // Unity's overloaded == treats a destroyed component as null, so an event arriving after
        // this button is destroyed is ignored.
        if (this == null)
        {
            return;
        }
        Audio.PlayEffect("activity_pearlgift_drop_pearl", false);
        Vector2 fromPos = GameView.inst.GetFishPosUI(PearlGiftData.inst.fishCreatePearl.fish_id);
        // The pearls fly to the parent's local position, so the parent is taken as the button's
        // place.
        Vector2 desPos = new Vector2(transform.parent.localPosition.x, transform.parent.localPosition.y);
        // Drops are rounded up and at most 5 pearls are drawn: 3.2 draws 4 and shows +4, 12 draws
        // 5 but shows +12, and 0 still draws one and shows +1.
        int dropNum = Mathf.CeilToInt(PearlGiftData.inst.fishCreatePearl.drop_num);
        int numPearl = Mathf.Clamp(dropNum, 1, 5);
        if (dropNum < 5)
        {
            GameEffect.inst.PearlFly(fromPos, desPos, () =>
            {
                ShowAddAnim(numPearl);
            }, numPearl);
        }
        else
        {
            GameEffect.inst.PearlFly(fromPos, desPos, () =>
            {
                ShowAddAnim(dropNum);
            }, numPearl);
        }
    }

    void FinishZhenzhuTask(params object[] arr)
    {
        // A failed claim changes nothing.
        if (PearlGiftData.inst.msgPearlPresentReward.success)
        {
            string rewardItemName = PearlGiftData.inst.msgPearlPresentReward.rewards[0].name;
            // A ballinko reward shows no popup: it requests ballinko info, moves the next task
            // into the shared data and animates the bar at once.
            if (rewardItemName == gzItemName)
            {
                NetSender.SendBallinkoInfo();
                UpdatePearlData();
                ShowAddAnim();
            }
            else
            {
                // Any other reward appears in the common reward popup with a firework effect, and
                // storeOpenReward holds back the bar animation until CheckContinueSetNum.
                List<MsgGiftItem> items = new List<MsgGiftItem>();
                MsgGiftItem item = new MsgGiftItem(Config.GetItemId(rewardItemName), PearlGiftData.inst.msgPearlPresentReward.rewards[0].count, -1);
                items.Add(item);
                GameRewardView rewardView = Popup.Show<GameRewardView>("ui_common", "reward_5");
                Asset.LoadPrefab(rewardView.transform.Find("GameObject/Image (2)"), "ui_effect", "gxhd_eff_yanhua");
                rewardView.ShowReward(items);
                Audio.StopEffect("reward");
                Audio.PlayEffect("get_reward_firework", false);
                storeOpenReward = true;
            }
            // Copies the next task from the reward message into both records and resets the shown
            // progress to 0.
            UpdatePearlData();
        }
    }

    /// <summary>
    /// Redraws the bar at the old count first, then schedules StopAddNumAnim for 0.5 seconds, which
    /// lands the bar on the target whatever the steps reached.
    /// </summary>
    public void ShowAddAnim(params object[] arr)
    {
        if (storeOpenReward)
        {
            return;
        }
        to = PearlGiftData.inst.fishCreatePearl.taskInfo.current_peal_count;
        from = PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.current_peal_count;
        ProgressUISet();
        CancelInvoke("StopAddNumAnim");
        Invoke("StopAddNumAnim", 0.5f);
        // The optional argument is the gain shown beside the bar, e.g. +4; with none the label is
        // cleared.
        showAddNumText.text = arr.Length==0 ? "": "+" + arr[0].ToString();
        // With no gain nothing animates, but the scheduled StopAddNumAnim still stores to and
        // redraws.
        if (to - from <= 0f)
        {
            return;
        }
        precentObj.SetActive(true);
        // duration / 0.02 gives 25 ticks, so going from 30 to 55 adds 1 per tick.
        deltaAdd = (to - from) / (duration / 0.02f);
        storeAdd = from + 0;
        // Turning the effect off and on again restarts it from the beginning.
        sliderAddnumEffect.SetActive(false);
        sliderAddnumEffect.SetActive(true);
        // Ticks until StopAddNumAnim cancels it, or until SetNumProgress cancels it at a full bar.
        InvokeRepeating("SetNumProgress", 0f, 0.02f);
    }
    /// <summary>
    /// Runs when a reward popup's animation ends, but acts only when storeOpenReward was set by an
    /// item reward.
    /// </summary>
    void CheckContinueSetNum(params object[] arr)
    {
        if (PearlGiftData.inst.fishCreatePearl == null || PearlGiftData.inst.fishCreatePearl.taskInfo == null || this == null)
        {
            return;
        }
        if (PearlGiftData.inst.msgPearlGiftTaskInfo == null || PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo == null)
        {
            return;
        }
        if (storeOpenReward)
        {
            storeOpenReward = false;
            Vector2 desPos = new Vector2(transform.parent.localPosition.x, transform.parent.localPosition.y);
            TaskInfo taskInfo = PearlGiftData.inst.msgPearlPresentReward.task_info;
            if (taskInfo.items[0].name == gzItemName)
            {
                RefreshReward();
            }
            else
            {
                // The next reward's icon flies from the origin to the button, then the bar
                // animates toward the count carried over from the claim.
                FlyNextRewardItem(Vector2.zero, desPos, Config.GetItemId(taskInfo.items[0].name), taskInfo.items[0].count);
                RefreshReward();
            }
        }
    }

    private void RefreshPercentUI(params object[] arr)
    {
        if (PearlGiftData.inst.msgPearlGiftTaskInfo != null && PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo != null && this != null)
        {
            TaskInfo taskInfo = PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo;
            ProgressUISet();
            // A full bar keeps the panel up with an empty gain label; otherwise any pending hide
            // is replaced by a new one 1.5 seconds out.
            if (taskInfo.current_peal_count >= taskInfo.require_peal_count)
            {
                precentObj.StopAllActions();
                precentObj.SetActive(true);
                showAddNumText.text = "";
                transform.Find("progress_bg/img_icon_bg/jinkuang").gameObject.SetActive(true);
            }
            else
            {
                precentObj.StopAllActions();
                precentObj.RunAction(GAction.Sequence(GAction.DelayTime(1.5f), GAction.Hide()));
            }
            // Each refresh restarts the countdown, so only one repeat runs; its first tick is a
            // second later, so a restart takes no extra second off.
            CancelInvoke("PearlCountDownFunc");
            InvokeRepeating("PearlCountDownFunc", 1f, 1f);
        }
    }

    /// <summary>
    /// Below the target the bar moves to storeAdd over the requirement; once reached, a target that
    /// fills the bar stops the repeat and shows 100%, while a smaller target only stores the count
    /// and leaves the stop to StopAddNumAnim.
    /// </summary>
    private void SetNumProgress()
    {
        storeAdd += deltaAdd;
        if (storeAdd < to)
        {
            _slider.value = storeAdd / PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.require_peal_count;
            if (sliderEffect == null)
            {
                sliderEffect = _slider.transform.Find("Fill Area/Fill/btnPearlGift_jdt01").gameObject;
            }
            sliderEffect.transform.localScale = new Vector3(_slider.value, 1f, 1f);
            int showPercentInt = Mathf.FloorToInt(_slider.value * 100);
            showPrecent.text = string.Format("{0}%", showPercentInt);
        }
        else
        {
            if (to >= PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.require_peal_count)
            {
                CancelInvoke("SetNumProgress");
                _slider.value = 1f;
                if (sliderEffect == null)
                {
                    sliderEffect = _slider.transform.Find("Fill Area/Fill/btnPearlGift_jdt01").gameObject;
                }
                sliderEffect.transform.localScale = new Vector3(_slider.value, 1f, 1f);
                showPrecent.text = "100%";                
            }
            else
            {
                PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.current_peal_count = to;
            }
        }
        // Each step is mirrored into the open pearl window's slider.
        if (game_pearlActivity != null)
        {
            EventCenter.Trigger("ZHENZHU_UPDATE_SLIDER", _slider.value);
        }
    }

    /// <summary>
    /// Redraws the bar, percentage, reward icon, count and tooltip from msgPearlGiftTaskInfo, with
    /// the same icon and tooltip rules as the in-game pearl window.
    /// </summary>
    void ProgressUISet()
    {
        if (PearlGiftData.inst.msgPearlGiftTaskInfo != null && PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo != null && this != null)
        {
            TaskInfo taskInfo = PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo;
            // Multiplying by 1f keeps the division in floating point.
            _slider.value = taskInfo.current_peal_count / (taskInfo.require_peal_count * 1f);
            if (sliderEffect == null)
            {
                sliderEffect = _slider.transform.Find("Fill Area/Fill/btnPearlGift_jdt01").gameObject;
            }
            sliderEffect.transform.localScale = new Vector3(_slider.value, 1f, 1f);
            int showPercentInt = Mathf.FloorToInt(_slider.value * 100);
            showPrecent.text = string.Format("{0}%", showPercentInt);
            Image iconGiftReward = transform.Find("progress_bg/icon").GetComponent<Image>();
            iconGiftReward.sprite = Asset.LoadSprite("atlas_icon", taskInfo.items[0].name == gzItemName ? "icon_ballinko" : Config.GetItemIcon(taskInfo.items[0].name));
            int itemCount = taskInfo.items[0].count;
            iconGiftReward.transform.Find("txt_num").GetComponent<Text>().text = itemCount <= 1 ? "" : Utils.AbbrWan(itemCount);
            
            ActivityTipsPointer tips = transform.Find("progress_bg/img_icon_bg").GetComponent<ActivityTipsPointer>();
            if (taskInfo.items[0].name == gzItemName)
            {
                tips.title = Config.Str("string_xingyuntanqiu");
                tips.desc = Config.Str("string_xingyuntanqiumiaoshu");
            }
            else
            {
                var item = Utils.GetItem(taskInfo.items[0].name);
                if (item != null)
                {
                    tips.title = Config.Str(item.itemName);
                    tips.desc = Config.Str(item.itemDesc);
                }
            }
            if (taskInfo.items[0].name == "item:13104")
            {
                iconGiftReward.sprite = Asset.LoadSprite("atlas_icon", "icon_fury_none");
                tips.title = Config.Str("string_kuangbao");
            }
            else if (taskInfo.items[0].name == "user:chip")
            {
                iconGiftReward.sprite = Asset.LoadSprite("atlas_icon", "icon_gold3");
            }
            else if (taskInfo.items[0].name == "user:diamond")
            {
                iconGiftReward.sprite = Asset.LoadSprite("atlas_icon", "icon_diamond3");
            }
        }
    }

    /// <summary>
    /// Ends the animation at the target; RefreshPercentUI then redraws from the stored count and
    /// restarts the countdown repeat.
    /// </summary>
    private void StopAddNumAnim()
    {
        CancelInvoke("SetNumProgress");
        PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.current_peal_count = to;
        RefreshPercentUI();
    }

    void PearlCountDownFunc()
    {
        // Post-decrement: storeTime gets the value before this tick and the shared countdown drops
        // by one, so 3661 shows 01:01:01 and leaves 3660.
        storeTime = PearlGiftData.inst.msgPearlGiftTaskInfo.countdown_sec--;
        // More than a day left hides the label; from one day down it shows, with hours unwrapped,
        // so 86400 shows 24:00:00.
        if (storeTime > 86400)
        {
            countDownText.gameObject.SetActive(false);
            countDownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                storeTime / 3600, storeTime / 60 % 60, storeTime % 60);
        }
        else if (storeTime > 0)
        {
            countDownText.gameObject.SetActive(true);
            countDownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                storeTime / 3600, storeTime / 60 % 60, storeTime % 60);
        }
        else
        {
            // At 0 the countdown stops, the percentage panel gives way to the end notice, and
            // ActivityEndFunc begins.
            CancelInvoke("PearlCountDownFunc");
            precentObj.SetActive(false);
            activityOverObj.SetActive(true);
            StartCoroutine(ActivityEndFunc());
        }
    }

    private IEnumerator ActivityEndFunc()
    {
        // The end notice stays for 5 seconds before it and the pearl window are hidden and
        // ZHENZHU_ACTIVITY_OVER is raised.
        yield return new WaitForSeconds(5f);
        activityOverObj.SetActive(false);
        if (game_pearlActivity)
        {
            game_pearlActivity.SetActive(false);
        }
        EventCenter.Trigger("ZHENZHU_ACTIVITY_OVER");
    }

    void RefreshReward()
    {
        ShowAddAnim();
    }

    void FlyNextRewardItem(Vector2 _from, Vector2 _to, int itemId, int itemCount)
    {
        var t = Asset.LoadPrefab<GameEffectItemFly>(GameEffect.inst.transform, "effect", "item_fly");
        t.ptFrom = _from;
        t.ptTo = _to;
        t.itemCount = itemCount;
        t.itemId = itemId;
        // Ids 101, 102 and 103 get a sprite scale of 130; every other item gets 80.
        if (itemId == 101 || itemId == 102 || itemId == 103)
        {
            t._renderer.transform.localScale = new Vector2(130, 130);
        }
        else
        {
            t._renderer.transform.localScale = new Vector2(80, 80);
        }
    }

    /// <summary>
    /// msgPearlGiftTaskInfo restarts at 0 while fishCreatePearl keeps the message's count with no
    /// drop pending, so a following ShowAddAnim animates from 0 to the carried-over count.
    /// </summary>
    void UpdatePearlData()
    {
        MsgPearlPresentReward tempMsg = PearlGiftData.inst.msgPearlPresentReward;
        float tempCurrentNum = tempMsg.task_info.current_peal_count;
        PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.require_peal_count = tempMsg.task_info.require_peal_count;
        PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.task_id = tempMsg.task_info.task_id;
        PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.items = tempMsg.task_info.items;
        if (PearlGiftData.inst.fishCreatePearl != null)
        {
            PearlGiftData.inst.fishCreatePearl.taskInfo.require_peal_count = tempMsg.task_info.require_peal_count;
            PearlGiftData.inst.fishCreatePearl.taskInfo.task_id = tempMsg.task_info.task_id;
            PearlGiftData.inst.fishCreatePearl.taskInfo.items = tempMsg.task_info.items;
        }
        else
        {
            // If no fish has dropped pearls yet, the record is built from the reward message.
            PearlGiftData.inst.fishCreatePearl = new MsgPearlGiftTaskInfo(tempMsg.task_info, tempMsg.countdown_sec, 0);
        }
        PearlGiftData.inst.msgPearlGiftTaskInfo.taskInfo.current_peal_count = 0f;
        PearlGiftData.inst.fishCreatePearl.taskInfo.current_peal_count = tempCurrentNum;
        PearlGiftData.inst.fishCreatePearl.drop_num = 0f;        
    }

}
