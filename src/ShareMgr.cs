/*
 * Handles share requests and share results through one static instance with a private constructor.
 * The constructor subscribes to the share success and failure events once, and the instance stays
 * subscribed. OnMsgGetShareInfo chooses between a boss share popup, a URL share and a picture
 * share. Either success event requests the same share reward.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace Fish
{
    public class ShareMgr
    {
        public static ShareMgr inst = new ShareMgr();
        public long gainChip = 0;
        public int bossId = 0;
        public string curShareFrom;

        /// <summary>
        /// Maps share source codes to numeric types, with the empty code mapped to 0;
        /// currentShareType is compared against these values.
        /// </summary>
        public static Dictionary<string, int> shareEventType = new Dictionary<string, int>() { { "", 0 }, { "cj", 1 }, { "hfs", 2 }, { "hyyq", 3 }, { "jjc", 4 }, { "hdfx", 5 }, { "hjlw", 6 }, { "dtfx", 7 }, { "fxzl", 8 }, { "dns", 9 }, { "dnsup", 10 }, { "xns", 11 } };
  
        public int miniBossMul = 50;
        public int miniCaiShen = 340;
        public int currentShareType;

        public int shareTime;



        public List<string> shareFrom = new List<string>() { "invite", "daily_task", "kill_boss" };

        private ShareMgr()
        {
      
            EventCenter.Listen("weixin_share_success_ret",OnEventWechatShareSuccess);
            EventCenter.Listen("fisin_fenxiang_s", OnEventWechatShareSuccess);
            EventCenter.Listen("weixin_share_failed_ret", OnEventWechatShareFailed);
        }

        /// <summary>
        /// Acts only on code 0. A positive bossId opens the share popup and stops there; otherwise
        /// share_res_type "html" shares the URL, and any other value shares the picture with empty
        /// title and text.
        /// </summary>
        public void OnMsgGetShareInfo(MsgGetShareInfo info)
        {
            if (info.code == 0)
            {
                if (info.bossId > 0)
                {
                    ShareMainView s=Popup.Show<ShareMainView>("ui_share", "share_main");
                    if (s != null)
                    {
                        s.SetData(info.bossId, info.title, info.contents, info.url);
                    }

                    return;
                } else
                {
                    if (info.share_res_type.Equals("html"))
                    {
                        Framework4Unity.Instance.sdkInterface.shareUrl(info.title, info.contents, info.url);
                    } else
                    {
                        // The picture path is fixed under persistentDataPath.
                        Framework4Unity.Instance.sdkInterface.sharePic("", "",Application.persistentDataPath+"/beauty_share.png");
                    }
                }
              
            }
        }

        void OnEventWechatShareSuccess(object msg)
        {
            // The reward key is fixed, whatever share source was set.
            NetSender.SendShareReward("wx_share_3d_activity");
        }

        void OnEventWechatShareFailed(object msg)
        {
            // Only the hyyq type, 3, shows a failure message; other failures produce no message.
            if (currentShareType == shareEventType["hyyq"])
            {
                MessageBox.Inst.Show("分享失败,请重试~");
            }
        }
    }
}
