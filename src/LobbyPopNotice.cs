/*
 * Builds and plays the queue of popups shown on entering the lobby. Init clears the static list
 * and adds names in a fixed priority order, based on certification, sign-in, gift, membership and
 * dole state. A certification-limit code replaces the whole queue. Each ShowNotice call acts only
 * on the first name and usually removes it, so repeated calls show the queue one at a time. Some
 * entries are latched by instance flags so that they queue once until Release resets them.
 * InitGameData supplies the first-time and auto-notice flags that Init reads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    public class LobbyPopNotice
    {
        public static LobbyPopNotice inst = new LobbyPopNotice();
        /// <summary>
        /// Latch for "sign": set to false once it is queued, so later Init calls skip it until
        /// Release.
        /// </summary>
        bool isPop = true;
        public static bool isFirstFish = false;
        /// <summary>
        /// Static and shared; the order of adds in Init is the order of display.
        /// </summary>
        static List<string> pops = new List<string>();

        /// <summary>
        /// Latch for "3day_gift", so it is queued once until Release.
        /// </summary>
        bool isThreeDayGiftPopped = false;
        /// <summary>
        /// Latch for "festivalCheckIn", so it is queued once until Release.
        /// </summary>
        bool canPopFestivalCheckin = true;
        public string vipAddMessage = "";

        //https登录大厅成功，根据判断，弹出公告
        public bool autoHallNotice = false;

        public void Release()
        {
            isFirstFish = false;
            isPop = true;
            isThreeDayGiftPopped = false;
            canPopFestivalCheckin = true;
            autoHallNotice = false;
            vipAddMessage = "";
        }
        public void InitGameData(MsgGameData msg)
        {
            // Only data for game id 9999 sets these two flags; other messages are ignored.
            if (msg.gameId == 9999)
            {
                //新人首次
                isFirstFish = msg.gdata.fishFirst != 0 ? true : false;
                autoHallNotice = msg.gdata.autoHallNotice != 0 ? true : false;
            }
        }

        public void Init()
        {
            Debug.Log(" Init LobbyPopNotice");
            pops.Clear();

            // Code 30003 leaves only "certification" in the queue. Codes 30004 and 30005 leave
            // only "auth_limit". Nothing else is queued.
            if (Certificate.inst.loginLimitCode == 30003)
            {
                pops.Add("certification");
                return;
            }
            else if (Certificate.inst.loginLimitCode == 30004 || Certificate.inst.loginLimitCode == 30005)
            {
                pops.Add("auth_limit");
                return;
            }
            // A pending message is shown right away and does not wait in the queue.
            if (inst.vipAddMessage != "")
            {
                MessageBox.Inst.Show(inst.vipAddMessage); 
            }

            // Always queued first after the limit checks, so ShowNotice handles it before any
            // other popup.
            pops.Add("ballinko_heat");

            // Queued once per Release cycle, and only while sign-in, festival check-in and a
            // non-zero Me.exp all hold.
            if (Sign.canSign && Me.exp != 0 && canPopFestivalCheckin && Sign.festivalCheckIn)
            {
                canPopFestivalCheckin = false;
                pops.Add("festivalCheckIn");
            }

            //认证
            if ((Me.exp != 0 && !Certificate.inst.isCertification && isFirstFish) || Certificate.inst.isShowLobbyFirst)
            {
                pops.Add("certification");
            }

            //公告
            if (isFirstFish && Me.exp != 0 && autoHallNotice)
            {
                pops.Add("notice");
            }

            if (ThreeDayGiftModel.inst.canShow && !isThreeDayGiftPopped && Me.exp != 0 && !ThreeDayGiftModel.inst.isRewardClaimed)
            {
                isThreeDayGiftPopped = true;
                pops.Add("3day_gift");
            }

            //月卡签到
            if (isPop && Sign.canSign && Me.exp != 0)
            {
                isPop = false;
                pops.Add("sign");
            }

            //会员礼包领取
            if (Me.monthMemCanCheckin && Me.exp != 0)
            {
                pops.Add("member_reward");
            }

            if (DoleData.inst.showType > 0)
            {
                DoleData.inst.showType = 0;
                pops.Add("dole");
            }

            if (Me.exp == 0 && !Certificate.inst.isCertification)
            {
                // With Me.exp 0 the certification popup is deferred: the flag makes the next Init
                // queue it, and ShowNotice clears it again.
                Certificate.inst.isShowLobbyFirst = true;
            }

            // Skipped for the user already recorded in FlapUserId and whenever autoQuickStart is
            // set.
            if (NoticeFlapData.inst.FlapUserId != Me.userId && NoticeFlapData.inst.needFlapFace)
            {
                if (SceneLobby.autoPlayedState || Me.exp != 0)
                {
                    if (!RoomList.inst.autoQuickStart)
                    {
                        pops.Add("flap_face");
                    }
                }
            }
        }

        public void ShowNotice()
        {
            if (pops.Count <= 0)
            {
                return;
            }

            // Only the first queued name is handled per call.
            string titleName = pops[0]; //通知公告名
            switch (titleName)
            {
                case "flap_face":
                    {
                        // Returns without removing the entry, so "flap_face" stays first and later
                        // calls try it again.
                        if (NoticeFlapData.inst.FlapUserId == Me.userId)
                        {
                            return;
                        }
                        if (Game.playing)
                        {
                            return;
                        }
                        // The "activity" group must be synced before the popup opens. The entry is
                        // removed only when the sync succeeds, and FlapUserId is set then as well,
                        // so it is not queued again for this user.
                        Res.SyncGroups(
                            (p) => { },
                            (success) =>
                            {
                                if (success)
                                {
                                    NoticeFlapData.inst.FlapUserId = Me.userId;

                                    Fish.NetSender.SendFishMsg("game", "flap_your_face", new object[] { "isPopup", true });
                                    Activity.inst.showTab = "";
                                    GameObject obj = Popup.Show("ui_activity", "activity");
                                    // The activity popup is switched to its notice layout: the
                                    // normal "anchor" is hidden and "anchor_notice" is shown.
                                    obj.transform.Find("anchor").gameObject.SetActive(false);
                                    obj.transform.Find("anchor_notice").gameObject.SetActive(true);
                                    pops.Remove("flap_face");
                                }
                            }
                            , "activity");
                    }
                    break;
                case "ballinko_heat":
                    NetSender.SendBallinkoInfo();
                    pops.Remove("ballinko_heat");
                    break;
                case "dole":
                    Popup.Show("ui_dole", "dole_main");
                    pops.Remove("dole");
                    break;
                case "3day_gift":
                    Popup.Show("ui_lobby", "3day_gift");
                    pops.Remove("3day_gift");
                    break;
                case "sign":
                    NetSender.SignInInfo();
                    pops.Remove("sign");
                    break;
                case "notice":
                    Popup.Show("ui_lobby", "notice");
                    pops.Remove("notice");
                    break;
                case "member_reward":
                    // If membership check-in is no longer available, the entry is not removed and
                    // stays first.
                    if (Me.monthMemCanCheckin)
                    {
                        Popup.Show("ui_shop", "member_reward");
                        pops.Remove("member_reward");
                    }
                    break;
                case "certification":
                    // Clearing isShowLobbyFirst here stops the next Init from queuing
                    // certification again.
                    EventCenter.Trigger("certification_open", 0);
                    Certificate.inst.isShowLobbyFirst = false;
                    pops.Remove("certification");
                    break;
                case "auth_limit":
                    // "auth_limit" is never removed, so every later call shows the tip again.
                    CertificationTip certificationTip = Popup.Show<CertificationTip>("ui_certification", "auth_limit_tip1");
                    if (certificationTip != null)
                    {
                        certificationTip.ShowAdultLimit();
                    }
                    break;
                case "festivalCheckIn":
                    Popup.Show("ui_festival_checkin", "festival_main");
                    pops.Remove("festivalCheckIn");
                    break;
            }
        }
    }
}
