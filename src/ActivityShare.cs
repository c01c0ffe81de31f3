/*
 * A share button that marks the current share type, then sends share info and a notify report
 * under one shared event name; Start fetches an image through Utils.
 */
using System;
using UEObject = UnityEngine.Object;

using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class ActivityShare : ActivityBase
    {
        public void OnBtnShare()
        {
            ShareMgr.inst.currentShareType = ShareMgr.shareEventType["hyyq"];
            NetSender.SendShareInfo("wx_share_3d_activity", ShareMgr.inst.shareFrom[0]);
            NetSender.ReportNotify("wx_share_3d_activity");
        }

        void Start()
        {
            Utils.HttpImgPngToNative("https://cdn.example/u3d/web/share/fish_share.jpg");
        }
    }
}
