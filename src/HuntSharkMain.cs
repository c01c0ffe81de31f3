/*
 * Main hunt-shark panel: fills the reward icons, tooltips and activity period from config JSON,
 * shows the shark's HP bar, and sends single or tenfold attacks. Each attack button turns off when
 * its request is sent and back on at "evt_activity_unlock". HP data arrives through
 * "update_new_year_data", filled in by other code, and the bar is redrawn from it.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkMain : MonoBehaviour
    {
        public ActivityTipsPointer[] pointers;
        public Image img;
        public Text date;
        public Slider slider;
        public Text progress;
        public HuntSharkMainShark shark;
        public Button btnAttack1;
        public Button btnAttack10;
        
        /// <summary>
        /// Asks the hunt's state (torpedoes, HP) as the panel opens.
        /// </summary>
        private void Start()
        {
            OnHitFinish();
        }

        private void OnEnable()
        {
            EventCenter.Listen("update_new_year_data", OnEvtHuntShark);
            EventCenter.Listen("evt_activity_unlock", OnEventActivityUnlock);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("update_new_year_data", OnEvtHuntShark);
            EventCenter.Ignore("evt_activity_unlock", OnEventActivityUnlock);
        }

        public void Init(JObject data)
        {
            JArray showRewards = (JArray)data.GetValue("show_rewards");
            // The first reward's icon name is loaded into the banner image.
            string url = (string)((JObject)showRewards[0]).GetValue("icon_cdn");
            Utils.HttpImg(img, url);

            string startTime = (string)data.GetValue("startTime");
            // Both times are read as digit strings, characters 4–5 being the month and 6–7 the day
            // (YYYYMMDD order); the key "endData" is used as it stands.
            string endTime = (string)data.GetValue("endData");
            ActivityHuntShark.inst.date = string.Format("活动时间:{0}月{1}日-{2}月{3}日",
                startTime.Substring(4, 2), startTime.Substring(6, 2), endTime.Substring(4, 2), endTime.Substring(6, 2));
            date.text = ActivityHuntShark.inst.date;

            // Pointers are indexed per reward, so pointers must be at least as long as
            // show_rewards.
            for (int i = 0; i < showRewards.Count; i++)
            {
                ActivityTipsPointer pointer = pointers[i];
                JObject item = (JObject)showRewards[i];
                pointer.title = (string)item.GetValue("tips_name");
                pointer.desc = (string)item.GetValue("tips_detail");

                string icon = (string)item.GetValue("icon_cdn");
                string subscript = (string)item.GetValue("subscript");
                Image iconImage = pointer.GetComponent<Image>();
                // The subscript label is the pointer's first child.
                Text subscriptText = pointer.transform.GetChild(0).GetComponent<Text>();
                // This subscript text gets a dedicated atlas image with the label blanked; any
                // other shows the icon and its subscript.
                if (subscript == "最高1亿")
                {
                    iconImage.sprite = Asset.LoadSprite("atlas_activity_hunt_shark", "txt_1billion");
                    subscriptText.text = "";
                }
                else
                {
                    iconImage.sprite = Asset.LoadSprite("atlas_icon", icon);
                    subscriptText.text = subscript;
                }
                if ((bool)item.GetValue("show_effects"))
                {
                    // Adds a glow effect prefab under the icon when show_effects is true.
                    Asset.LoadPrefab(pointer.transform, "effect", "ui_icon_public00");
                }
            }

            OnEvtHuntShark();
        }

        public void OnBtnHit1()
        {
            if (ActivityHuntShark.inst.torpedo > 0)
            {
                // hitCount tells the shark which animation and sound to play once the server
                // answers.
                ActivityHuntShark.inst.hitCount = 1;
                NetSender.HuntShark(1);
                // Turns off until the shark's unlock event, so a hit can't be resent
                // mid-animation.
                btnAttack1.enabled = false;
            }
            else
            {
                Popup.Show("ui_activity_hunt_shark", "get_torpedo");
            }
        }

        public void OnBtnHit10()
        {
            // Tenfold attacks need at least ten torpedoes; otherwise the get-torpedo popup opens.
            if (ActivityHuntShark.inst.torpedo >= 10)
            {
                ActivityHuntShark.inst.hitCount = 10;
                NetSender.HuntShark(10);
                btnAttack10.enabled = false;
            }
            else
            {
                Popup.Show("ui_activity_hunt_shark", "get_torpedo");
            }
        }

        private void OnEvtHuntShark(params object[] arr)
        {
            // Zero full HP would divide by zero, so the bar shows empty and "0/0". Example: 300 of
            // 1200 gives 0.25.
            if (ActivityHuntShark.inst.fullHp != 0)
            {
                slider.value = ((float)ActivityHuntShark.inst.currHp / (float)ActivityHuntShark.inst.fullHp);
                progress.text = string.Format("{0}/{1}", ActivityHuntShark.inst.currHp, ActivityHuntShark.inst.fullHp);
            }
            else
            {
                slider.value = 0;
                progress.text = "0/0";
            }
        }

        private void OnEventActivityUnlock(object[] arr)
        {
            btnAttack1.enabled = true;
            btnAttack10.enabled = true;
        }
        
        private void OnHitFinish()
        {
            // The state request goes on the table channel while in a game, otherwise on the game
            // channel.
            if (Game.playing)
                NetSender.SendTableMsg("table_call2", "enterCNYDefend");
            else
                NetSender.SendTableMsg("game", "enterCNYDefend");
        }
    }
}
