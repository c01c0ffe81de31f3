/*
 * Runs the wing (cosmetic) selection panel. On enable it loads a cannon preview, fills the scroll
 * list with one item per entry in Wing.inst._wings and selects the dressed wing, or the first one.
 * Selecting a wing through "click_wing_item" updates the name, skill text, time left and a fresh
 * preview model. It also sets the action button label, which OnBtnEquip reads back to decide
 * whether to equip, take off or explain how to get the wing. A "wing_dress" event for this player
 * plays a short tip and rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Spine.Unity;

namespace Fish
{
    public class WingView : MonoBehaviour
    {
        public Image wingName;
        public GameObject battery;
        public GameObject wingRoot;
        public TextMeshProUGUI wingDes;
        public ScrollRect scrollGunChange;
        public TextMeshProUGUI lebTimeText;
        public GameObject desBg;
        public Text btnText;
        public Text wearTip;
        public int wingId;
        /// <summary>
        /// The preview model for the selected wing, destroyed and replaced on each selection.
        /// </summary>
        GameObject wing;
        WeaponBase weapon;

        void InitScrollView()
        {
            // Children are destroyed back to front so the list is emptied whether the panel opens
            // or is rebuilt after a dress change.
            for(int i = scrollGunChange.content.childCount -1; i >= 0; --i)
            {
                GameObject.Destroy(scrollGunChange.content.GetChild(i).gameObject);
            }

            int firstWingId = 0;
            // firstWingId keeps the first key in the dictionary's enumeration order and stays 0 if
            // the dictionary is empty.
            foreach (KeyValuePair<int, WingInfo> pair in Wing.inst._wings)
            {
                WingItem item = Asset.LoadPrefab<WingItem>(scrollGunChange.content.transform, "ui_lobby", "wing_item");
                item.SetItemData(pair.Key);
                if(firstWingId == 0)
                {
                    firstWingId = pair.Key;
                }
            }

            // A dressed id of 0 or less means nothing is worn, so the first wing in the list is
            // selected instead.
            if(Wing.inst.dressedWingId <= 0)
            {
                EventCenter.Trigger("click_wing_item", firstWingId);
            }
            else
            {
                EventCenter.Trigger("click_wing_item", Wing.inst.dressedWingId);
            }
            
        }

        void OnEnable()
        {
            EventCenter.Listen("click_wing_item", this.OnEvtClickWingItem);
            EventCenter.Listen("wing_dress", this.OnEvtWingDress);
            // The listeners are added before InitScrollView so its "click_wing_item" trigger can
            // reach OnEvtClickWingItem.
            InitScrollView();

            weapon = Asset.LoadPrefab<WeaponBase>(battery.transform, "ui_weapon", "cannon_" + Weapon.inst.gunCrgId);
            // If no prefab exists for the current gun id, "cannon_1" is loaded instead.
            if(weapon == null)
            {
                weapon = Asset.LoadPrefab<WeaponBase>(battery.transform, "ui_weapon", "cannon_" + 1);
            }
        }

        void OnDisable()
        {
            // Destroying the cannon here keeps the next OnEnable from stacking a second one under
            // battery.
            if (weapon != null)
            {
                GameObject.Destroy(weapon.gameObject);
                weapon = null;
            }

            EventCenter.Ignore("click_wing_item", this.OnEvtClickWingItem);
            EventCenter.Ignore("wing_dress", this.OnEvtWingDress);
        }

        public void OnEvtClickWingItem(object[] arr)
        {
            wingId = (int)arr[0];
            Config.ConfigWing data = Config.GetConfigWing(wingId);
            wingName.sprite = Asset.LoadSprite("atlas_gun",data.namePicture);

            // The literal text "null" in config means the wing has no skill description.
            if (data.skillDescribe.Equals("null"))
            {
                wingDes.gameObject.SetActive(false);
            }
            else
            {
                string skillText = Config.Str(data.skillDescribe);
                // Each "|" in the text starts a new bulleted line. Example: "A|B" becomes " ·A\n
                // ·B".
                skillText = skillText.Replace("|", "\n ·");
                skillText = skillText.Insert(0, " ·");
                wingDes.text = skillText ;
                wingDes.gameObject.SetActive(true);
            }

            int leftTime = Wing.inst.GetLeftTime(wingId);
            SetLeftTime(leftTime, lebTimeText);

            if (wing != null)
            {
                GameObject.Destroy(wing.gameObject);
                wing = null;
            }

            // Prefab names are the wing id plus 10000; for example, wing 3901 loads "13901". A
            // missing prefab stops the update here.
            wing = Asset.LoadPrefab(wingRoot.transform, "ui_wing", (10000 + wingId).ToString());
            if(wing == null)
            {
                return;
            }

            SkeletonGraphic[] skeletons = wing.GetComponentsInChildren<SkeletonGraphic>();
            if (skeletons != null)
            {
                foreach (var sg in skeletons)
                {
                    sg.AnimationState.AddAnimation(0, "standby", true, 0);
                }
            }

            // Passing true also reaches inactive children, so every part of the model renders on
            // the "UI" layer.
            var transforms = wing.GetComponentsInChildren<Transform>(true);
            foreach (var item in transforms)
            {
                item.gameObject.layer = LayerMask.NameToLayer("UI");
            }

            Animator animator = wing.GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.Play("Show2");
            }

            float scale = Config.GetConfigWing(wingId).ui_scale;
            wing.transform.localScale = new Vector3(scale, scale, scale);

            // The label text holds the button's state: "卸载" (take off) for the wing worn now, "装备"
            // (equip) for a usable wing that isn't worn, and "获取" (obtain) otherwise. OnBtnEquip
            // compares against these same strings.
            if (Wing.inst.InEffect(wingId))
            {
                if (Wing.inst.dressedWingId == wingId)
                {
                    btnText.text = "卸载";
                }
                else
                {
                    btnText.text = "装备";
                }
            }
            else
            {
                btnText.text = "获取";
            }

        }

        public void OnEvtWingDress(object[] arr)
        {
            long userId = (long)arr[0];
            int wingId = (int)arr[1];

            // Dress events for other players are ignored.
            if (userId != Me.userId)
            {
                return;
            }

            // A wing id of 0 means the wing was taken off, so the tip says "已卸载"; any other id
            // shows "已装备".
            if (wingId == 0)
            {
                wearTip.text = "已卸载";
                
                // Stopping earlier actions and resetting the position lets a second event replay
                // the tip from the start.
                wearTip.gameObject.StopAllActions();
                wearTip.transform.localPosition = new Vector3(-182, 0, 0);
                // The tip fades in over 0.1 s, rises 50 units over 0.5 s, then fades out over 0.1
                // s.
                wearTip.gameObject.RunAction(
                    GAction.Sequence(
                        GAction.FadeTo(0.1f, 1),
                        GAction.MoveBy(0.5f, new Vector2(0, 50)),
                        GAction.FadeTo(0.1f, 0))
                );
            }
            else
            {
                wearTip.text = "已装备";
                wearTip.gameObject.StopAllActions();
                wearTip.transform.localPosition = new Vector3(-182, 0, 0);
                wearTip.gameObject.RunAction(
                    GAction.Sequence(
                        GAction.FadeTo(0.1f, 1),
                        GAction.MoveBy(0.5f, new Vector2(0, 50)),
                        GAction.FadeTo(0.1f, 0))
                );
            }

            // Rebuilding the list reselects the dressed wing, which also refreshes the button
            // label.
            InitScrollView();
        }

        public void OnBtnEquip()
        {
            // The action is chosen from the label that OnEvtClickWingItem set, so the labels and
            // the checks here must match.
            string label = btnText.text;
            if (label == "装备")
            {
                // The same +10000 offset as the prefab names is added to the id sent to the
                // server. Taking the wing off sends 0.
                NetSender.SendDressWingMsg(wingId + 10000);
            }
            else if (label == "卸载")
            {
                NetSender.SendDressWingMsg(0);
            }
            else if (label == "获取")
            {
                MessageBox.Inst.Show(Config.Str(Config.GetConfigWing(wingId).obtain));
            }
        }


        void SetLeftTime(int leftTime, TextMeshProUGUI lab)
        {
            // No time left, or a value below zero, hides the label.
            if (leftTime <= 0)
            {
                lab.gameObject.SetActive(false);
                return;
            }

            lab.gameObject.SetActive(true);
            // Only wings 3901 to 3904 show a countdown; every other wing is shown as "永久"
            // (permanent).
            if (wingId == 3901 || wingId == 3902 || wingId == 3903 || wingId == 3904)
            {
                // Values are treated as seconds and truncated to whole units. Examples: 59 gives 1
                // minute, 3599 gives 59 minutes, 7200 gives 2 hours and 90000 gives 1 day.
                if (leftTime < 60)
                {
                    lab.text = "有效期剩余1分";
                }
                else if (leftTime < 3600)
                {
                    lab.text = "有效期剩余" + (leftTime / 60) + "分";
                }
                else if (leftTime < 24 * 60 * 60)
                {
                    lab.text = "有效期剩余" + (leftTime / (60 * 60)) + "小时";
                }
                else
                {
                    lab.text = "有效期剩余" + (leftTime / (24 * 60 * 60)) + "天";
                }
            }
            else
            {
                lab.text = "永久";
            }
        }
    }
}
