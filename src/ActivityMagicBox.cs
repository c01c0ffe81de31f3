/*
 * Drives a magic box lottery window whose cells, reward data and draw counts all come from
 * AllMagicData.inst. InitMagic, called from outside and again by RefreshUI whenever
 * MAGIC_BASE_INFO fires, lays out the cells, the draw button and the footer text. OnEnable caches
 * the artifact children that InitItem and Update use. A draw runs from OnBtnSlot through a server
 * request to MAGIC_SLOT_RESULT. GetMagicSlotResultSuccess then updates the shared counts and
 * position lists, ActionSlot animates the board, and ShowSlotResultFunc shows the reward and asks
 * for fresh info. canSlotBtnUse blocks further clicks while that chain runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fish;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ActivityMagicBox : WindowBase
{
    /// <summary>
    /// One MagicItem per board cell, indexed by reward position minus one, so position 1 is
    /// items[0] and position 16 is items[15].
    /// </summary>
    public MagicItem[] items;

    public Button slotBtn;

    public GameObject img_time;
    public TextMeshProUGUI txt_frame;
    /// <summary>
    /// Overlay shown while a draw animates; ShowSlotResultFunc and InitSlotBtn hide it again.
    /// </summary>
    public GameObject slotAnim_mask;


    /// <summary>
    /// Per-frame rotation switches for the artifacts at position 15 (pos1) and position 16 (pos2).
    /// OnEnable turns both on, and InitItem turns one off once its position is used or the round
    /// has ended.
    /// </summary>
    private bool ctrRotate_pos1;
    private bool ctrRotate_pos2;

    public GameObject donghuangzhong_3554_pos1;
    public GameObject jubaopen_3555_pos1;
    public GameObject fantianyin_3556_pos1;
    public GameObject fantianyin_shandian_pos1;

    /// <summary>
    /// Cached by InitReference from the children of the public roots above. Update spins the
    /// artifact objects, and InitItem re-tilts them and hides the light effects.
    /// </summary>
    private GameObject donghuangzhong_artifact_pos1;
    private GameObject donghuangzhong_lightEffect_pos1;

    private GameObject jubaopen_artifact_pos1;
    private GameObject jubaopen_lightEffect_pos1;

    private GameObject fantianyin_artifact_pos1;
    private GameObject fantianyin_lightEffect_pos1;

    public GameObject donghuangzhong_3554_pos2;
    public GameObject jubaopen_3555_pos2;
    public GameObject fantianyin_3556_pos2;
    public GameObject fantianyin_shandian_pos2;

    private GameObject donghuangzhong_artifact_pos2;
    private GameObject donghuangzhong_lightEffect_pos2;

    private GameObject jubaopen_artifact_pos2;
    private GameObject jubaopen_lightEffect_pos2;

    private GameObject fantianyin_artifact_pos2;
    private GameObject fantianyin_lightEffect_pos2;

    /// <summary>
    /// Degrees per second about local Z, scaled by deltaTime in Update, so a full turn takes 360 /
    /// 18 = 20 seconds.
    /// </summary>
    private float rotateSpeed = 18;

    /// <summary>
    /// 开始动画时格子闪动时间
    /// </summary>
    private int splashTime = 16;

    /// <summary>
    /// Last cell flashed by ActionSlot. GetRandomID redraws whenever it picks this id again, so
    /// consecutive flashes land on different cells; the initial -1 matches no position.
    /// </summary>
    private int lastSplashId = -1;

    /// <summary>
    /// Seconds left in the day, loaded from dayLeftSeconds and counted down by ShowRemainTime once
    /// a second.
    /// </summary>
    private int totalSecond;

    /// <summary>
    /// Returns without touching the UI while the activity is closed, so the cells, button and
    /// footer keep whatever they last showed. Otherwise it rebuilds all three from AllMagicData and
    /// re-enables the draw button.
    /// </summary>
    public void InitMagic()
    {
        if (!AllMagicData.inst.msgMagicBoxInfo.isOpen)
        {
            return;
        }

        InitItem();
        InitSlotBtn();
        InitFrameText();
        canSlotBtnUse = true;
    }

    /// <summary>
    /// Debounce for OnBtnSlot. Each click clears it, and InitMagic or ShowSlotResultFunc sets it
    /// back, or ReactiveSlotBtnClick does after the recharge shop opens.
    /// </summary>
    private bool canSlotBtnUse = true;

    private void OnEnable()
    {
        // Runs before the first Update, which rotates these cached objects.
        InitReference();

        // Both spins restart on every enable; InitItem turns one off again if its position is
        // already used.
        ctrRotate_pos1 = true;
        ctrRotate_pos2 = true;
        // Each handler registered here has a matching Ignore in OnDisable, so a disabled window
        // receives none of these events.
        EventCenter.Listen("MAGIC_SLOT_RESULT", GetMagicSlotResultSuccess);
        EventCenter.Listen("MAGIC_BASE_INFO", RefreshUI);
        EventCenter.Listen("MAGIC_RESULT_FINISH", ShowFinish);
        EventCenter.Listen("MAGIC_FINISH", FinishActivity);
    }

    private void OnDisable()
    {
        ctrRotate_pos1 = false;
        ctrRotate_pos2 = false;

        EventCenter.Ignore("MAGIC_SLOT_RESULT", GetMagicSlotResultSuccess);
        EventCenter.Ignore("MAGIC_BASE_INFO", RefreshUI);
        EventCenter.Ignore("MAGIC_RESULT_FINISH", ShowFinish);
        EventCenter.Ignore("MAGIC_FINISH", FinishActivity);
        // The countdown is only started when InitFrameText took its hasGotSlotTime branch before
        // the round ended, which is what this condition checks.
        if (!AllMagicData.inst.msgMagicBoxInfo.isRoundEnd && AllMagicData.inst.msgMagicBoxInfo.hasGotSlotTime)
            CancelInvoke("ShowRemainTime");
        // Stops a draw animation or a pending button re-enable midway; ShowSlotResultFunc then
        // does not run for that draw.
        StopAllCoroutines();
    }

    /// <summary>
    /// 神器宝箱正对UI界面转的速度
    /// </summary>
    private void Update()
    {
        // Each artifact spins only while its root is active in the hierarchy, which InitItem sets
        // from the reward at that position.
        if (ctrRotate_pos1)
        {
            if (donghuangzhong_3554_pos1.activeInHierarchy == true)
            {
                donghuangzhong_artifact_pos1.transform.Rotate(0, 0, UnityEngine.Time.deltaTime * rotateSpeed, Space.Self);
            }

            if (jubaopen_3555_pos1.activeInHierarchy == true)
            {
                jubaopen_artifact_pos1.transform.Rotate(0, 0, UnityEngine.Time.deltaTime * rotateSpeed, Space.Self);
            }

            if (fantianyin_3556_pos1.activeInHierarchy == true)
            {
                fantianyin_artifact_pos1.transform.Rotate(0, 0, UnityEngine.Time.deltaTime * rotateSpeed, Space.Self);
            }
        }

        if (ctrRotate_pos2)
        {
            if (donghuangzhong_3554_pos2.activeInHierarchy == true)
            {
                donghuangzhong_artifact_pos2.transform.Rotate(0, 0, UnityEngine.Time.deltaTime * rotateSpeed, Space.Self);
            }

            if (jubaopen_3555_pos2.activeInHierarchy == true)
            {
                jubaopen_artifact_pos2.transform.Rotate(0, 0, UnityEngine.Time.deltaTime * rotateSpeed, Space.Self);
            }

            if (fantianyin_3556_pos2.activeInHierarchy == true)
            {
                fantianyin_artifact_pos2.transform.Rotate(0, 0, UnityEngine.Time.deltaTime * rotateSpeed, Space.Self);
            }
        }
    }


    private void InitReference()
    {
        // Paths must match the prefab. The donghuangzhong and jubaopen light effects are children
        // of the artifact, while effect_3556 is a sibling of artifact_3556 under its root.
        donghuangzhong_artifact_pos1 = donghuangzhong_3554_pos1.transform.Find("artifact_3554").gameObject;
        donghuangzhong_lightEffect_pos1 = donghuangzhong_artifact_pos1.transform.Find("shenqi_001_dh").gameObject;


        jubaopen_artifact_pos1 = jubaopen_3555_pos1.transform.Find("artifact_3555").gameObject;
        jubaopen_lightEffect_pos1 = jubaopen_artifact_pos1.transform.Find("effect").gameObject;



        fantianyin_artifact_pos1 = fantianyin_3556_pos1.transform.Find("artifact_3556").gameObject;
        fantianyin_lightEffect_pos1 = fantianyin_3556_pos1.transform.Find("effect_3556").gameObject;


        donghuangzhong_artifact_pos2 = donghuangzhong_3554_pos2.transform.Find("artifact_3554").gameObject;
        donghuangzhong_lightEffect_pos2 = donghuangzhong_artifact_pos2.transform.Find("shenqi_001_dh").gameObject;


        jubaopen_artifact_pos2 = jubaopen_3555_pos2.transform.Find("artifact_3555").gameObject;
        jubaopen_lightEffect_pos2 = jubaopen_artifact_pos2.transform.Find("effect").gameObject;



        fantianyin_artifact_pos2 = fantianyin_3556_pos2.transform.Find("artifact_3556").gameObject;
        fantianyin_lightEffect_pos2 = fantianyin_3556_pos2.transform.Find("effect_3556").gameObject;
    }

    private void InitItem()
    {
        // Walks positions 1 to Count by looking up the reward whose pos is i + 1, so rewards can
        // arrive in any order; a position with no reward leaves its cell untouched.
        for (int i = 0; i < AllMagicData.inst.msgMagicRewardList.rewardArr.Count; i++)
        {
            rewardItem item = AllMagicData.inst.msgMagicRewardList.rewardArr.Find(p => p.pos == i + 1);

            if (item != null)
            {
                // Position 15 holds the first artifact display. Only the root whose name matches
                // the reward name is activated, for example item:13555 shows jubaopen_3555_pos1
                // alone, and none is shown when nothing matches.
                if (item.pos == 15)
                {
                    string itemID = item.reward.name;

                    if (donghuangzhong_3554_pos1) donghuangzhong_3554_pos1.SetActive(itemID == "item:13554");
                    if (jubaopen_3555_pos1) jubaopen_3555_pos1.SetActive(itemID == "item:13555");
                    if (fantianyin_3556_pos1) fantianyin_3556_pos1.SetActive(itemID == "item:13556");

                    // A drawn position or a finished round freezes the artifact: rotation stops,
                    // and it gets a fixed tilt about X, -90 degrees for item:13554 and -105 for
                    // the other two, with its light effect hidden.
                    if (AllMagicData.inst.msgMagicBoxInfo.usedPositions.Contains(15) || AllMagicData.inst.msgMagicBoxInfo.isRoundEnd)
                    {
                        ctrRotate_pos1 = false;

                        if (itemID == "item:13554")
                        {
                            if (donghuangzhong_artifact_pos1) donghuangzhong_artifact_pos1.transform.rotation = Quaternion.Euler(-90f, 0, 0);
                            if (donghuangzhong_lightEffect_pos1) donghuangzhong_lightEffect_pos1.SetActive(false);
                        }
                        else if (itemID == "item:13555")
                        {
                            if (jubaopen_artifact_pos1) jubaopen_artifact_pos1.transform.rotation = Quaternion.Euler(-105f, 0, 0);
                            if (jubaopen_lightEffect_pos1) jubaopen_lightEffect_pos1.SetActive(false);
                        }
                        else if (itemID == "item:13556")
                        {
                            if (fantianyin_artifact_pos1) fantianyin_artifact_pos1.transform.rotation = Quaternion.Euler(-105f, 0, 0);
                            if (fantianyin_lightEffect_pos1) fantianyin_lightEffect_pos1.SetActive(false);
                            if (fantianyin_shandian_pos1) fantianyin_shandian_pos1.SetActive(false);
                        }
                    }
                }
                else if (item.pos == 16)
                {
                    string itemID = item.reward.name;
                    if (donghuangzhong_3554_pos2) donghuangzhong_3554_pos2.SetActive(itemID == "item:13554");
                    if (jubaopen_3555_pos2) jubaopen_3555_pos2.SetActive(itemID == "item:13555");
                    if (fantianyin_3556_pos2) fantianyin_3556_pos2.SetActive(itemID == "item:13556");

                    if (AllMagicData.inst.msgMagicBoxInfo.usedPositions.Contains(16) || AllMagicData.inst.msgMagicBoxInfo.isRoundEnd)
                    {
                        ctrRotate_pos2 = false;
                        if (itemID == "item:13554")
                        {
                            if (donghuangzhong_artifact_pos2) donghuangzhong_artifact_pos2.transform.rotation = Quaternion.Euler(-90f, 0, 0);
                            if (donghuangzhong_lightEffect_pos2) donghuangzhong_lightEffect_pos2.SetActive(false);
                        }
                        else if (itemID == "item:13555")
                        {
                            if (jubaopen_artifact_pos2) jubaopen_artifact_pos2.transform.rotation = Quaternion.Euler(-105f, 0, 0);
                            if (jubaopen_lightEffect_pos2) jubaopen_lightEffect_pos2.SetActive(false);
                        }
                        else if (itemID == "item:13556")
                        {
                            if (fantianyin_artifact_pos2) fantianyin_artifact_pos2.transform.rotation = Quaternion.Euler(-105f, 0, 0);
                            if (fantianyin_lightEffect_pos2) fantianyin_lightEffect_pos2.SetActive(false);
                            if (fantianyin_shandian_pos2) fantianyin_shandian_pos2.SetActive(false);
                        }
                    }
                }

                // Each cell gets its reward and whether that position has already been drawn.
                items[i].InitMagicItem(item, AllMagicData.inst.msgMagicBoxInfo.usedPositions.Contains(item.pos));
            }
        }
    }

    private void InitSlotBtn()
    {
        // Hides the draw overlay so the refreshed board takes input again.
        if (slotAnim_mask) slotAnim_mask.SetActive(false);

        Text text = slotBtn.transform.GetChild(0).GetComponent<Text>();
        // Three states: draws used up after recharging (grey button), no recharge and no draws
        // (the button opens the shop), or draws left (count badge shown). For example,
        // hasGotSlotTime false with slotTimes 2 falls to the third branch.
        if (AllMagicData.inst.msgMagicBoxInfo.hasGotSlotTime && AllMagicData.inst.msgMagicBoxInfo.slotTimes <= 0)
        {
            text.text = "抽 奖";
            slotBtn.GetComponent<Image>().SetGray();
            slotBtn.transform.GetChild(0).GetComponent<Text>().SetGray();
            img_time.gameObject.SetActive(false);
        }
        else if (!AllMagicData.inst.msgMagicBoxInfo.hasGotSlotTime && AllMagicData.inst.msgMagicBoxInfo.slotTimes <= 0)
        {
            text.text = "去充值";
            slotBtn.GetComponent<Image>().SetNormal();
            slotBtn.transform.GetChild(0).GetComponent<Text>().SetNormal();
            img_time.gameObject.SetActive(false);
        }
        else if (AllMagicData.inst.msgMagicBoxInfo.slotTimes > 0)
        {
            text.text = "抽 奖";
            slotBtn.GetComponent<Image>().SetNormal();
            slotBtn.transform.GetChild(0).GetComponent<Text>().SetNormal();
            img_time.gameObject.SetActive(true);
            img_time.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = AllMagicData.inst.msgMagicBoxInfo.slotTimes + "次";
        }
    }

    private void InitFrameText()
    {
        // Cancelled first so repeated refreshes never stack several one-second timers, and one
        // no longer counting down does not overwrite the message set below.
        CancelInvoke("ShowRemainTime");
        // The footer shows the round-end message, or a live countdown if today's draw was earned,
        // or otherwise the recharge hint; a closed activity overrides all three.
        if (AllMagicData.inst.msgMagicBoxInfo.isRoundEnd)
        {
            txt_frame.text = "本轮活动结束，明日即将刷新奖励！";
        }
        else if (AllMagicData.inst.msgMagicBoxInfo.hasGotSlotTime)
        {
            totalSecond = AllMagicData.inst.msgMagicBoxInfo.dayLeftSeconds;
            // The first call fires immediately, then every second until ShowRemainTime reaches
            // zero or the timer is cancelled.
            InvokeRepeating("ShowRemainTime", 0f, 1f);
        }
        else
        {
            txt_frame.text = "每日累计充值30元，获得1次抽奖机会！";
        }

        if (!AllMagicData.inst.msgMagicBoxInfo.isOpen)
        {
            txt_frame.text = "本轮活动结束";
        }
    }

    private void ShowRemainTime()
    {
        // Decrements before formatting, so the first tick already shows one second less. For
        // example, 3661 becomes 3660 and prints 01:01:00.
        if (totalSecond > 0)
        {
            totalSecond--;
            string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", totalSecond / 3600, (totalSecond / 60) % 60,
                totalSecond % 60);
            txt_frame.text = timeText + "后，充值可再获抽奖机会！";
        }
        else
        {
            // At zero the timer stops and fresh info is requested, which re-runs InitMagic through
            // MAGIC_BASE_INFO.
            CancelInvoke("ShowRemainTime");
            NetSender.RequestMagicInfo();
        }
    }

    /// <summary>
    /// Handler for MAGIC_BASE_INFO; the event arguments are ignored because the data is read from
    /// AllMagicData.
    /// </summary>
    private void RefreshUI(params object[] arr)
    {
        InitMagic();
    }

    private void ShowFinish(params object[] arr)
    {
    }

    /// <summary>
    /// Handler for MAGIC_FINISH that masks the result cell, using pos minus one as the index, as
    /// ShowSlotResultFunc does.
    /// </summary>
    private void FinishActivity(params object[] arr)
    {
        int resultIndex = AllMagicData.inst.msgMagicSlotResult.slotResult.pos - 1;
        items[resultIndex].mask.gameObject.SetActive(true);
    }

    /// <summary>
    /// 获得随机抽奖掷出结果
    /// </summary>
    /// <param name="arr"></param>
    private void GetMagicSlotResultSuccess(params object[] arr)
    {
        // Badge update before the local decrement: at 1 or fewer the badge hides, otherwise it
        // shows the old count. For example, 3 writes 3次 and the step below rewrites it as 2次,
        // while 1 hides the badge and leaves 0.
        if (AllMagicData.inst.msgMagicBoxInfo.slotTimes <= 1)
        {
            img_time.SetActive(false);
        }
        else
        {
            img_time.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                AllMagicData.inst.msgMagicBoxInfo.slotTimes + "次";
        }

        // Lowered on the client before the animation; the badge text is written again while the
        // result is zero or above.
        AllMagicData.inst.msgMagicBoxInfo.slotTimes--;
        if (AllMagicData.inst.msgMagicBoxInfo.slotTimes >= 0)
            img_time.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                AllMagicData.inst.msgMagicBoxInfo.slotTimes + "次";

        // The result leaves canUsePos and joins usedPositions before ActionSlot starts, so the
        // random flashes only land on undrawn cells. Both containment checks keep a repeated event
        // from removing or adding twice.
        if (AllMagicData.inst.msgMagicBoxInfo.canUsePos.Contains(AllMagicData.inst.msgMagicSlotResult.slotResult.pos))
        {
            AllMagicData.inst.msgMagicBoxInfo.canUsePos.Remove(AllMagicData.inst.msgMagicSlotResult.slotResult.pos);
        }

        if (!AllMagicData.inst.msgMagicBoxInfo.usedPositions.Contains(AllMagicData.inst.msgMagicSlotResult.slotResult
            .pos))
        {
            AllMagicData.inst.msgMagicBoxInfo.usedPositions.Add(AllMagicData.inst.msgMagicSlotResult.slotResult.pos);
        }

        StartCoroutine(ActionSlot());
    }

    private IEnumerator ActionSlot()
    {
        // Shown for the whole animation and hidden in ShowSlotResultFunc.
        if (slotAnim_mask) slotAnim_mask.SetActive(true);

        // Random flashes need at least two remaining cells, because GetRandomID keeps drawing
        // until it differs from the last flash. With one or none, the animation goes straight to
        // the result.
        if (AllMagicData.inst.msgMagicBoxInfo.canUsePos.Count > 1)
        {
            // 16 flashes 0.12 s apart, about 1.92 s in total.
            for (int i = 0; i < splashTime; i++)
            {
                Audio.PlayEffect("magic_slot_random");

                int id = GetRandomID();
                lastSplashId = id;

                items[id - 1].ShowEffectFunc();
                yield return new WaitForSeconds(0.12f);
            }
        }

        Audio.PlayEffect("magic_slot_get");
        // Six flashes on the winning cell, 0.14 s apart with a final 0.2 s pause, about 0.9 s
        // before the reward is shown.
        items[AllMagicData.inst.msgMagicSlotResult.slotResult.pos - 1].ShowSplashFunc();
        yield return new WaitForSeconds(0.14f);
        items[AllMagicData.inst.msgMagicSlotResult.slotResult.pos - 1].ShowSplashFunc();
        yield return new WaitForSeconds(0.14f);
        items[AllMagicData.inst.msgMagicSlotResult.slotResult.pos - 1].ShowSplashFunc();
        yield return new WaitForSeconds(0.14f);
        items[AllMagicData.inst.msgMagicSlotResult.slotResult.pos - 1].ShowSplashFunc();
        yield return new WaitForSeconds(0.14f);
        items[AllMagicData.inst.msgMagicSlotResult.slotResult.pos - 1].ShowSplashFunc();
        yield return new WaitForSeconds(0.14f);
        items[AllMagicData.inst.msgMagicSlotResult.slotResult.pos - 1].ShowSplashFunc();
        yield return new WaitForSeconds(0.2f);

        ShowSlotResultFunc();
    }

    /// <summary>
    /// 开始动画的随即取格子
    /// </summary>
    /// <returns></returns>
    private int GetRandomID()
    {
        // Random.Range with int arguments excludes the upper bound, so every index from 0 to Count
        // - 1 can be chosen.
        int id = AllMagicData.inst.msgMagicBoxInfo.canUsePos[Random.Range(0, AllMagicData.inst.msgMagicBoxInfo.canUsePos.Count)];
        // Recurses until the pick differs from the previous flash; ActionSlot's Count > 1 check
        // gives it more than one entry to choose from.
        if (lastSplashId == id)
        {
            return GetRandomID();
        }

        return id;
    }

    IEnumerator ReactiveSlotBtnClick()
    {
        // Re-enables the draw button half a second after the shop opens, so quick taps open the
        // shop only once.
        yield return new WaitForSeconds(0.5f);
        canSlotBtnUse = true;
    }

    public void OnBtnSlot()
    {
        if (!canSlotBtnUse) return;
        canSlotBtnUse = false;
        // The returns after this point leave canSlotBtnUse false until the next InitMagic sets it
        // back.
        if (!AllMagicData.inst.msgMagicBoxInfo.isOpen) return;
        // With no draws and no recharge today, the click sends the player to the shop instead of
        // drawing.
        if (!AllMagicData.inst.msgMagicBoxInfo.hasGotSlotTime && AllMagicData.inst.msgMagicBoxInfo.slotTimes <= 0)
        {
            Shop.ShowWindow("gift", true);
            StartCoroutine(ReactiveSlotBtnClick());
        }
        else
        {
            if (AllMagicData.inst.msgMagicBoxInfo.isRoundEnd)
            {
                MessageBox.Inst.Show("本轮活动结束,明日即将刷新奖励!");
            }
            else
            {
                if (AllMagicData.inst.msgMagicBoxInfo.slotTimes > 0)
                {
                    // Answered through MAGIC_SLOT_RESULT; the flag stays cleared until
                    // ShowSlotResultFunc ends the animation for this result.
                    NetSender.RequestMagicSlotResult();
                }
            }
        }
    }

    public void OnBtnClose()
    {
        CloseWindow();
    }

    private GameObject ruleObj;

    public void OnBtnRuleOpen()
    {
        // Opens the rule popup, plays its opening animation and wires its first child Button to
        // OnBtnRuleClose, which destroys it.
        ruleObj = Popup.Show("ui_activity_magic_box", "magicbox_rule");
        if (ruleObj != null)
        {
            ShowAnimation(ruleObj);
        }

        ruleObj.GetComponentInChildren<Button>().onClick.AddListener(OnBtnRuleClose);
    }

    public void OnBtnRuleClose()
    {
        if (ruleObj != null)
        {
            Destroy(ruleObj);
        }

        Audio.PlayEffect("window_hide");
    }

    void ShowAnimation(GameObject go)
    {
        // The backdrop mask starts fully transparent and fades to 0.97 alpha over 0.417 s.
        Transform mask = go.transform.Find("mask");
        if (mask != null)
        {
            Image img = mask.GetComponent<Image>();
            Color c = img.color;
            c.a = 0;
            img.color = c;
            img.gameObject.RunAction(GAction.FadeTo(0.417f, 0.97f));
        }

        GameObject content = go.transform.Find("anchor").gameObject;
        if (content == null)
            content = go.transform.Find("anchor").gameObject;
        if (content != null)
        {
            // The anchor scales from 0.2 up to 1.1 in 0.133 s, settles back to 1 in 0.167 s, and
            // then calls OnShown.
            content.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            content.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.13333334f, 1.1f, 1.1f, 1f).Ease(EaseType.QuadOut),
                GAction.ScaleTo(0.16666667f, 1, 1, 1f).Ease(EaseType.QuadIn),
                GAction.CallFunc(OnShown)
            ));
        }

        // Adds a touchable SortingNode once. When SortingNodeManager next sorts, it gives the
        // popup its own override canvas on the Popup layer and a GraphicRaycaster.
        if (go.GetComponent<SortingNode>() == null)
            go.AddComponent<SortingNode>().needTouch = true;

        Audio.PlayEffect("window_show");
    }

    private void ShowSlotResultFunc()
    {
        if (slotAnim_mask) slotAnim_mask.SetActive(false);
        // Converts the result into a single MsgGiftItem: the two user currencies map to the fixed
        // ids 101 and 102, and any other name is parsed for its item id.
        List<MsgGiftItem> rewards = new List<MsgGiftItem>();
        string rewardName = AllMagicData.inst.msgMagicSlotResult.slotResult.reward.name;
        if (rewardName == "user:chip")
        {
            rewards.Add(new MsgGiftItem(101, AllMagicData.inst.msgMagicSlotResult.slotResult.reward.count));
        }
        else if (rewardName == "user:diamond")
        {
            rewards.Add(new MsgGiftItem(102, AllMagicData.inst.msgMagicSlotResult.slotResult.reward.count));
        }
        else
        {
            // Splits on ":1", so "item:13554" yields "item" and "3554", and the id is 3554.
            int itemid = int.Parse(rewardName.Split(new string[] { ":1" }, System.StringSplitOptions.None)[1]);
            rewards.Add(new MsgGiftItem(itemid, AllMagicData.inst.msgMagicSlotResult.slotResult.reward.count));
        }

        GameReward.Inst.ShowReward(rewards);

        // Ends the ActionSlot coroutine that called this and any pending ReactiveSlotBtnClick.
        StopAllCoroutines();
        int resultIndex = AllMagicData.inst.msgMagicSlotResult.slotResult.pos - 1;
        items[resultIndex].mask.gameObject.SetActive(true);

        // With no undrawn cells left the round is over: the round-end message replaces the footer
        // and the countdown stops.
        if (AllMagicData.inst.msgMagicBoxInfo.canUsePos.Count <= 0)
        {
            txt_frame.text = "本轮活动结束，明日即将刷新奖励！";
            if (AllMagicData.inst.msgMagicBoxInfo.hasGotSlotTime)
                CancelInvoke("ShowRemainTime");
        }
        if (!AllMagicData.inst.msgMagicBoxInfo.isOpen)
        {
            txt_frame.text = "本轮活动结束";
        }
        // Unlocks the draw button, then requests fresh info so InitMagic redraws the board from
        // the new data.
        canSlotBtnUse = true;
        NetSender.RequestMagicInfo();
    }
}
