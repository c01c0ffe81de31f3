using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// Modal dialog (prefab message_box of ui_common, under a root of its own that is kept across
    /// scenes, so a dialog opened as the scene changes stays until answered) with a text, an OK
    /// button (btn_ok), a cancel button (btn_cancel) when a cancel choice is given, and a check box
    /// (toggle) when asked. A button closes the dialog, then runs its callback.
    /// </summary>
    public class MessageBox
    {
        public static readonly MessageBox Inst = new MessageBox();
        private static Transform root;

        public void Show(string msg)
        {
            Open(null, null, false, null, msg, null);
        }

        public void Show(MessageCallback ok, string msg)
        {
            Open(ok, null, false, null, msg, null);
        }

        public void Show(MessageCallback ok, MessageCallback cancel, string msg)
        {
            Open(ok, cancel, true, null, msg, null);
        }

        /// <summary>
        /// With a check box whose changes go to check (e.g. "do not ask again").
        /// </summary>
        public void Show(MessageCallback ok, MessageCallback cancel, Action<bool> check, string msg)
        {
            Open(ok, cancel, true, check, msg, null);
        }

        /// <summary>
        /// OK only; onDestroy runs after ok, when the dialog goes.
        /// </summary>
        public void ShowWithDestroy(MessageCallback ok, string msg, MessageCallback onDestroy)
        {
            Open(ok, null, false, null, msg, onDestroy);
        }

        private static void Open(MessageCallback ok, MessageCallback cancel, bool withCancel, Action<bool> check, string msg, MessageCallback onDestroy)
        {
            if (root == null)
            {
                GameObject go = new GameObject("MessageBox");
                UnityEngine.Object.DontDestroyOnLoad(go);
                root = go.transform;
            }
            GameObject box = Asset.LoadPrefab(root, "ui_common", "message_box");
            if (box == null)
            {
                return;
            }
            box.transform.SetAsLastSibling();
            box.transform.Find("text").GetComponent<Text>().text = msg;
            box.transform.Find("btn_ok").GetComponent<Button>().onClick.AddListener(() => Close(box, ok, onDestroy));
            Transform cancelButton = box.transform.Find("btn_cancel");
            cancelButton.gameObject.SetActive(withCancel);
            cancelButton.GetComponent<Button>().onClick.AddListener(() => Close(box, cancel, onDestroy));
            Transform toggle = box.transform.Find("toggle");
            toggle.gameObject.SetActive(check != null);
            if (check != null)
            {
                toggle.GetComponent<Toggle>().onValueChanged.AddListener(check.Invoke);
            }
        }

        private static void Close(GameObject box, MessageCallback callback, MessageCallback onDestroy)
        {
            // Hidden at once, so a second press in the same frame finds it closed.
            if (box == null || !box.activeSelf)
            {
                return;
            }
            box.SetActive(false);
            UnityEngine.Object.Destroy(box);
            callback?.Invoke();
            onDestroy?.Invoke();
        }
    }
}
