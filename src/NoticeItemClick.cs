/*
 * Drives a notice panel. SelectItem toggles tab checkmarks and stores a per-day, per-user viewed
 * mark in PlayerPrefs that CheckTodayNoticePoint reads back. SetWWWImage loads remote images into
 * UI Images through a static texture cache. JumpTo closes the panel and opens another screen,
 * while JumpToVip and JumpToCopy call into the platform SDK interface.
 */
using Fish;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NoticeItemClick : MonoBehaviour
{
    private string lastName = "";

    public void SelectItem(string tabName)
    {
        if (lastName == tabName)
        {
            return;
        }

        // Starts at child 1, so child 0 is skipped. Children are found by the name i.ToString()
        // but compared by GetChild(i).name, so children 1 to n-1 must be named "1", "2" and so on,
        // in order.
        for (int i = 1; i < transform.childCount; i++)
        {
            transform.Find(i.ToString()).Find("Background/Checkmark").gameObject.SetActive(tabName == transform.GetChild(i).name);
            if (tabName == transform.GetChild(i).name)
            {
                // The key joins the short date, the tab name and the user id, so the mark applies
                // only to this user and only until the date changes; the date format follows the
                // current culture.
                PlayerPrefs.SetInt(DateTime.Now.ToShortDateString() + tabName + Me.userId.ToString(), 1);
            }
        }
    }

    /// <summary>
    /// True only if SelectItem stored the mark for this key today for the current user.
    /// </summary>
    public bool CheckTodayNoticePoint(string key)
    {
        if (PlayerPrefs.GetInt(DateTime.Now.ToShortDateString() + key + Me.userId.ToString(), 0) != 1)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void SetWWWImage(GameObject obj, string url)
    {
        StartCoroutine(LoadImage(obj.GetComponent < Image>(), url));
    }

    /// <summary>
    /// Static, so all instances share it; it is keyed by URL and never trimmed.
    /// </summary>
    private static Dictionary<String, Texture2D> textureCache = new Dictionary<string, Texture2D>();
    /// <summary>
    /// On a cache hit, the sprite is set at once without waiting. On a miss, the image is cleared
    /// while the download runs and then gets a sprite with a centered pivot.
    /// </summary>
    IEnumerator LoadImage(Image image, string path)
    {
        if(textureCache.ContainsKey(path) && textureCache[path] != null)
        {
            Texture2D cachedTexture = textureCache[path];
            image.sprite = Sprite.Create(cachedTexture, new Rect(0, 0, cachedTexture.width, cachedTexture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            image.sprite = null;
            using (WWW www = new WWW(path))
            {
                yield return www;
                Texture2D texture = www.texture;
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                // Only a downloaded texture is cached, so a failed one is tried again; each cache
                // hit makes a new Sprite.
                if (string.IsNullOrEmpty(www.error))
                {
                    textureCache[path] = texture;
                }
            }
        }
    }

    private void Start()
    {
        
    }

    private void Update()
    {

    }

    /// <summary>
    /// Most targets destroy the ancestor four levels up, set Activity.inst.showTab, then sync the
    /// "activity" resource group and open the popup only if the sync succeeds. toChengjiu requests
    /// achievement info instead, and toChibang leaves the panel open, sets the Equipment flags and
    /// sends WeaponUnlockHall. Unknown targets do nothing.
    /// </summary>
    public void JumpTo(string target)
    {
        switch (target)
        {
            case "toHongyun":
                Destroy(transform.parent.parent.parent.parent.gameObject);
                Activity.inst.showTab = "鸿运当头";
                Res.SyncGroups((p) =>
                {

                }, (success) =>
                {
                    if (success)
                    {
                        Popup.Show("ui_activity", "activity");
                    }
                }, "activity");
                break;
            case "toBaisha":
                Destroy(transform.parent.parent.parent.parent.gameObject);
                Activity.inst.showTab = "狩猎大白鲨";
                Res.SyncGroups((p) =>
                {

                }, (success) =>
                {
                    if (success)
                    {
                        Popup.Show("ui_activity", "activity");
                    }
                }, "activity");
                break;
            case "toChengzhang":
                Destroy(transform.parent.parent.parent.parent.gameObject);
                Activity.inst.showTab = "成长基金";
                Res.SyncGroups((p) =>
                {

                }, (success) =>
                {
                    if (success)
                    {
                        Popup.Show("ui_activity", "activity");
                    }
                }, "activity");
                break;
            case "toChengjiu":
                Destroy(transform.parent.parent.parent.parent.gameObject);
                NetSender.SendGetAchievementInfo(1, 0, 0);
                break;
            case "toChibang":
                {
                    Equipment.showForge = true;
                    Equipment.showTab = "翅膀";

                    NetSender.WeaponUnlockHall();
                }
                break;
            case "toShuangdanChongci":
                Destroy(transform.parent.parent.parent.parent.gameObject);
                Activity.inst.showTab = "theme_task";
                Res.SyncGroups((p) =>
                {

                }, (success) =>
                {
                    if (success)
                    {
                        Popup.Show("ui_activity", "activity");
                    }
                }, "activity");
                break;
            case "toShuangdanDuihuan":
                Destroy(transform.parent.parent.parent.parent.gameObject);
                Activity.inst.showTab = "theme_exchange";
                Res.SyncGroups((p) =>
                {

                }, (success) =>
                {
                    if (success)
                    {
                        Popup.Show("ui_activity", "activity");
                    }
                }, "activity");
                break;
        }


    }

    //飞咖进来跳到VIP界面
    public void JumpToVip()
    {
        Debug.Log("dev flap jump to vip");
        // Passes "1" when super_vip is positive, or when it is -1 and vipLevel is at least 3;
        // otherwise "0". E.g. super_vip 0 with vipLevel 5 gives "0".
        if (Me.super_vip > 0 || (Me.super_vip == -1 && Me.vipLevel >= 3))
        {
            Framework4Unity.Instance.sdkInterface.ShowElva("1", Me.vipLevel);
        }
        else
        {
            Framework4Unity.Instance.sdkInterface.ShowElva("0", Me.vipLevel);
        }
    }

    //飞咖进来复制所搜id
    public void JumpToCopy(string uid)
    {
        Debug.Log("dev flap jump to copy");
        // Writes the id to the clipboard, logs what reads back, and shows a tip for 2 seconds.
        Framework4Unity.Instance.sdkInterface.WriteClipboard(uid);
        Debug.Log("dev read clipboard:" + Framework4Unity.Instance.sdkInterface.ReadClipboard());
        MessageTip.Inst.Show("复制成功", 2.0f);
    }
}
