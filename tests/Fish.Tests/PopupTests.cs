/*
 * Tests the message box and the popup stack in a fresh scene with a 1136 by 640 canvas, with
 * UI.canvas and UI.popup pointed at it. The constructor writes an empty bundle file for each of
 * the three art bundles that is found neither in the persistent CDN folder nor in streaming
 * assets. Dispose deletes only the files it wrote, leaving any bundle that was already there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Fish.Tests
{
    public class PopupTests : IDisposable
    {
        private readonly List<string> madeBundles = new List<string>();
        private readonly Transform canvas;

        /// <summary>A scene with a canvas and its popup root, and blank art bundles to load from.</summary>
        public PopupTests()
        {
            Fixture.EmptyScene();
            canvas = Fixture.Canvas(1136, 640).transform;
            GameObject popup = new GameObject("Popup");
            popup.transform.SetParent(canvas);
            UI.canvas = canvas;
            UI.popup = popup.transform;
            foreach (string name in new[] { "ui_common", "ui_lobby", "ui_shop" })
            {
                string path = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, name);
                if (!File.Exists(path) && !File.Exists(System.IO.Path.Combine(Application.streamingAssetsPath, name)))
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                    File.WriteAllText(path, "");
                    madeBundles.Add(path);
                }
            }
        }

        public void Dispose()
        {
            madeBundles.ForEach(File.Delete);
        }

        [Fact]
        public void MessageBoxButtonsRunTheirCallbackAndClose()
        {
            List<string> calls = new List<string>();
            MessageBox.Inst.Show(() => calls.Add("ok"), () => calls.Add("cancel"), "sure?");
            Transform box = GameObject.Find("MessageBox/message_box").transform;
            Assert.Equal("sure?", box.Find("text").GetComponent<Text>().text);
            // Cancel is pressed first and closes the box, so the later OK press reaches no
            // callback and calls holds only cancel.
            box.Find("btn_cancel").GetComponent<Button>().onClick.Invoke();
            box.Find("btn_ok").GetComponent<Button>().onClick.Invoke();
            Fixture.Frames(1);
            Assert.Equal(new[] { "cancel" }, calls);
            Assert.Null(GameObject.Find("MessageBox/message_box"));

            // ShowWithDestroy hides cancel. Pressing OK runs the OK callback and then the destroy
            // callback, in that order, and closes the box.
            MessageBox.Inst.ShowWithDestroy(() => calls.Add("ok"), "bye", () => calls.Add("destroy"));
            box = GameObject.Find("MessageBox/message_box").transform;
            Assert.False(box.Find("btn_cancel").gameObject.activeSelf);
            box.Find("btn_ok").GetComponent<Button>().onClick.Invoke();
            Fixture.Frames(1);
            Assert.Equal(new[] { "cancel", "ok", "destroy" }, calls);
            Assert.Null(GameObject.Find("MessageBox/message_box"));
        }

        [Fact]
        public void PopupShowsWindowsUnderThePopupRootUntilClosed()
        {
            // SendMessage calls the VipBtn's OnBtnVIP by name, which opens the vip window first.
            // That makes the count of open views 2 once member_week joins it.
            new GameObject("vip_btn").AddComponent<VipBtn>().SendMessage("OnBtnVIP");
            MemberWeek week = Popup.Show<MemberWeek>("ui_shop", "member_week");
            Assert.Same(UI.popup, week.transform.parent);
            Assert.NotNull(UI.popup.Find("vip"));
            Assert.Equal(2, Popup.inst.GetListViewCount());

            Fixture.Frames(1);
            // The frame before closing lets the window finish opening. The frame after it lets the
            // destruction take effect, because Unity destroys objects at the end of a frame.
            week.CloseWindow();
            Fixture.Frames(1);
            Assert.Null(UI.popup.Find("member_week"));
            Assert.Equal(1, Popup.inst.GetListViewCount());
        }
    }
}
