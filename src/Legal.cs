/*
 * When the window is shown, it loads a web page into an embedded UniWebView: the privacy address
 * if viewType is "privacy", otherwise the protocol address.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class Legal : WindowBase
    {
        public GameObject webView;
        public String viewType;

        protected override void OnShown()
        {
            webView.SetActive(true);
            // A new UniWebView component is added on each OnShown call, and its close handler
            // closes this window and returns true so the close goes ahead.
            UniWebView webViewComponent = webView.AddComponent<UniWebView>();
            webViewComponent.OnShouldClose += (view) => {
                webView = null;
                CloseWindow();
                return true;
            };
            webViewComponent.ReferenceRectTransform = webView.GetComponent<RectTransform>();
            webViewComponent.UpdateFrame();
            // The timestamp appended as a query parameter makes each load address differ from the
            // one before.
            string timestamp = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
            if (viewType.Equals("privacy"))
            {
                webViewComponent.Load(Global.privacyUrl + "?t=" + timestamp, false, null);
            }
            else
            {
                webViewComponent.Load(Global.protocolUrl + "?t=" + timestamp, false, null);
            }
            webViewComponent.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
    }
}
