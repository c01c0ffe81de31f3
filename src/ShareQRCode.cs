/*
 * Encodes a string as a QR code with ZXing into a reused 256 by 256 texture and shows it on a
 * RawImage. Start creates that texture, so it must have run before OnCreateQRCode is called.
 */
using System;
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using UnityEngine.UI;

namespace Fish
{
    public class ShareQRCode : MonoBehaviour
    {
        /// <summary>
        /// 图片索引需要跳转内容
        /// </summary>
        public string QrCodeStr;
        /// <summary>
        /// 显示
        /// </summary>
        public RawImage image;

        private Texture2D encoded;

        // Use this for initialization
        void Start()
        {
            encoded = new Texture2D(256, 256);
        }

        /// <summary>
        /// Asks ZXing for a QR pixel array at the requested size; the caller passes the texture's
        /// own width and height so that SetPixels32 covers the whole texture.
        /// </summary>
        private static Color32[] Encode(string textForEncoding, int width,
            int height)
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Height = height,
                    Width = width
                }
            };
            return writer.Write(textForEncoding);
        }

        public void OnCreateQRCode(string str)
        {
            if (image == null)
            {
                // Fails at once, with the content string in the message, when no target image is
                // assigned.
                throw new Exception(str + " RawImage is Null");
            }

            QrCodeStr = str;
            var color32 = Encode(QrCodeStr, encoded.width, encoded.height);
            encoded.SetPixels32(color32);
            encoded.Apply();
            image.texture = encoded;

            RectTransform rect = image.rectTransform;
            // The 256 pixel texture is shown scaled into a fixed 120 by 120 box.
            rect.sizeDelta = new Vector2(120, 120);
        }
    }
}
