/*
 * Fills and animates one unlock pop-up from an MsgAchievementUnlock. It grows in from half size,
 * waits three seconds, reports its slot index on "hide_achievement_unlock", then shrinks and
 * hides.
 */
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class AchievementUnlockItem : MonoBehaviour
    {
        public Text textPoint;
        public Image icon;
        public TextMeshProUGUI desc;

        int subId;
        int mainId;
        int index;
        public void ShowUnlockView(int _index,MsgAchievementUnlock msg)
        {
            this.mainId = msg.main_id;
            this.subId = msg.sub_id;
            this.textPoint.text = msg.achievement_point.ToString();
            this.icon.sprite = Asset.LoadSprite("atlas_icon", msg.icon);
            this.desc.text = $"【{msg.title}】";
            this.index = _index;
            
            transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            gameObject.RunAction(GAction.Sequence(
                GAction.Show(),
                GAction.ScaleTo(0.3f,1,1,1),
                GAction.DelayTime(3f),
                GAction.CallFunc(()=> 
                {
                    EventCenter.Trigger("hide_achievement_unlock", index);
                }),
                GAction.ScaleTo(0.1f, 0.2f,0.2f,1f), 
                GAction.Hide()));
        }

        public void OnBtnClose()
        {
            // Stopping the sequence first keeps it from raising the hide event a second time if it
            // has not yet reached that step.
            gameObject.StopAllActions();
            EventCenter.Trigger("hide_achievement_unlock", index);
            gameObject.SetActive(false);
        }

        public void OnBtnLink()
        {
            // Requests info for this achievement's category, passing zero for the other two
            // arguments.
            NetSender.SendGetAchievementInfo(mainId, 0, 0);
        }
    }
}
