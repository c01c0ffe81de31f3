/*
 * Checks ShareQRCode end to end. The link is drawn as a QR code into the RawImage's texture, the
 * pixels are copied into an RGB24 buffer and decoded with ZXing, and the decoded text must equal
 * the link.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;

namespace Fish.Tests
{
    public class ShareQRCodeTests
    {
        [Fact]
        public void DrawsTheLinkIntoItsImageAndThePixelsDecodeBackToIt()
        {
            Fixture.EmptyScene();
            ShareQRCode share = new GameObject("share").AddComponent<ShareQRCode>();
            share.image = new GameObject("qr", typeof(RawImage)).GetComponent<RawImage>();
            // One frame lets the component start before the code is requested.
            Fixture.Frames(1);

            const string link = "http://127.0.0.1:5080/share?uid=10086&ch=wx";
            share.OnCreateQRCode(link);

            Texture2D texture = (Texture2D)share.image.texture;
            Color32[] pixels = texture.GetPixels32();
            // Three bytes per pixel in r, g, b order, with alpha dropped, to match the RGB24
            // format given to the decoder.
            byte[] rgb = new byte[pixels.Length * 3];
            for (int i = 0; i < pixels.Length; i++)
            {
                rgb[i * 3] = pixels[i].r;
                rgb[i * 3 + 1] = pixels[i].g;
                rgb[i * 3 + 2] = pixels[i].b;
            }
            LuminanceSource source = new RGBLuminanceSource(rgb, texture.width, texture.height, RGBLuminanceSource.BitmapFormat.RGB24);
            Result result = new BarcodeReaderGeneric().Decode(source);

            Assert.Equal(256, texture.width);
            // Decode returns null when it finds no code; the ?. turns that into a failed
            // comparison instead of an exception.
            Assert.Equal(link, result?.Text);
            Assert.Equal(new Vector2(120, 120), share.image.rectTransform.sizeDelta);
        }
    }
}
