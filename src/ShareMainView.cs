/*
 * A share window for a result screen. SetData stores the share title, text and QR content, and
 * picks a detail sprite by boss id. When the window is shown, it starts a capture coroutine and
 * asks the ShareQRCode component on the same object to build the QR image from url, so SetData has
 * to run before OnShown. The coroutine saves the screen region between two marker transforms as a
 * PNG under persistent storage and only then reveals the save button. OnBtnSave hands that same
 * file path to the SDK share call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class ShareMainView : WindowBase
    {
        public GameObject btnSave;

        public Transform pLeftBottom;
        public Transform pRightTop;

        public Text fntChip;
        public Image detail;
        /// <summary>
        /// 二维码
        /// </summary>
        public Image QRCode;
        public string url;//二维码内容
        //分享详情
        public string contents;
        public string title;
        public RawImage QRCodeImg;
        // Start is called before the first frame update
        void Start()
        {
            btnSave.SetActive(false);
            // The save button stays hidden until the capture coroutine has written the image that
            // OnBtnSave shares.
            fntChip.text = Utils.GetGainNumberString(ShareMgr.inst.gainChip);
        }

        public void OnBtnSave()
        {
          BI.Inst.ReportBi(120203, new object[]{});
            Framework4Unity.Instance.sdkInterface.sharePic(title, contents, Application.persistentDataPath + "/shotscreen.png");
        }

        protected override void OnShown()
        {
            base.StartCoroutine(DoShotScreen());

            this.GetComponent<ShareQRCode>().OnCreateQRCode(url);
        }

        public void SetData(int bossId, string title, string contents, string url = "")
        {
            this.title = title;
            this.contents = contents;
            this.url = url;

            // The sprite name is built from the boss id, so bossId 7 looks up "share_7" in
            // atlas_share; if it is not found, detail keeps whatever sprite it already had.
            Sprite sprite = Asset.LoadSprite("atlas_share", string.Format("share_{0}", bossId));
            if (sprite != null)
            {
                detail.sprite = sprite;
            }
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }

        IEnumerator DoShotScreen()
        {
            // ReadPixels must run after rendering has finished for this frame, otherwise it would
            // read an incomplete buffer.
            yield return new WaitForEndOfFrame();
            var from = Position.UI2Screen(pLeftBottom.transform.localPosition);
            var to = Position.UI2Screen(pRightTop.transform.localPosition);
            // The size is truncated to whole pixels; for example, corners at (100, 50) and (740,
            // 410) give a 640 by 360 capture, so pRightTop must sit above and to the right of
            // pLeftBottom.
            var width = (int)(to.x - from.x);
            var height = (int)(to.y - from.y);

            Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            texture.ReadPixels(new Rect(from.x, from.y, width, height), 0, 0);
            texture.Apply();
            var bytes = texture.EncodeToPNG();
            UnityEngine.Object.Destroy(texture);
            // The path matches the one OnBtnSave passes to sharePic, and each showing overwrites
            // the previous capture.
            File.WriteAllBytes(Application.persistentDataPath + "/shotscreen.png", bytes);
            // The save button is revealed only after the new file is on disk.
            btnSave.SetActive(true);
        }
    }


}
