using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The mail window: a row per mail of Mail (title, date, read or not, whether it holds
    /// attachments); a row opens its mail (message read), which shows its text and attachments,
    /// and the receive button takes them (message receive; Handler shows them). Each new mail
    /// snapshot (mail_update) redraws it.
    /// </summary>
    public class MailView : WindowBase
    {
        public Transform list;
        public Text textTitle;
        public Text textContent;
        public Text textRewards;
        public GameObject btnReceive;

        /// <summary>The id of the mail open, 0 for none.</summary>
        private int openId;

        void Start()
        {
            Draw();
        }

        private void OnEnable()
        {
            EventCenter.Listen("mail_update", OnEvtMailUpdate);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("mail_update", OnEvtMailUpdate);
        }

        private void OnEvtMailUpdate(params object[] arr)
        {
            Draw();
        }

        private void Draw()
        {
            for (int i = list.childCount - 1; i >= 0; i--)
            {
                Destroy(list.GetChild(i).gameObject);
            }
            MsgMail.Item open = null;
            foreach (MsgMail.Item mail in Mail.inst.mails)
            {
                Transform row = Asset.LoadPrefab(list, "ui_lobby", "mail_item").transform;
                row.Find("title").GetComponent<Text>().text = mail.title;
                row.Find("time").GetComponent<Text>().text = DateTimeOffset.FromUnixTimeSeconds(mail.time).LocalDateTime.ToString("yyyy-MM-dd");
                row.Find("state").GetComponent<Text>().text = mail.read ? "已读" : "未读";
                row.Find("gift").gameObject.SetActive(mail.rewards != null && mail.rewards.Count > 0);
                int id = mail.id;
                row.GetComponent<Button>().onClick.AddListener(() => OnRead(id));
                if (mail.id == openId)
                {
                    open = mail;
                }
            }
            List<string> rewards = new List<string>();
            foreach (KeyValuePair<string, int> reward in open?.rewards ?? new Dictionary<string, int>())
            {
                Config.Item item = Config.GetItem(Handler.GetItemIdInClient(reward.Key));
                rewards.Add((item != null ? item.itemName : reward.Key) + "x" + reward.Value);
            }
            textTitle.text = open?.title ?? "";
            textContent.text = open?.content ?? "";
            textRewards.text = string.Join(" ", rewards);
            btnReceive.SetActive(rewards.Count > 0);
        }

        private void OnRead(int id)
        {
            openId = id;
            NetSender.SendHallMsg("message", "read", "id", id);
        }

        public void OnBtnReceive()
        {
            NetSender.SendHallMsg("message", "receive", "id", openId);
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }
    }
}
