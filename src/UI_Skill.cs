/*
 * Base for skill buttons: shows the owned item count, or the diamond price when none are left,
 * animates a cooldown mask and sends the skill request on click. Subclasses set skillId and
 * itemID, call Init from OnEnable and hook item_info_chg to OnEventCountChange; their own handlers
 * for server events subtract the item or diamonds locally and call StartCD or StopCD. The request
 * carries 0 when an item pays and 1 when diamonds pay.
 */
using Fish;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class UI_Skill : MonoBehaviour
    {
        public Text numText;//激光的数字或者必杀需要的钻石数字
        public Image maskImage;
        public Image textMask;//子弹数的遮罩
        private const float textMaskNumberWidth = 9f;
        private Font font;
        public GameObject diamondIcon;
        

        /// <summary>
        /// True while a cooldown runs; OnClick refuses and Update drives the mask.
        /// </summary>
        protected bool bCD;
        protected float cdTotal;
        /// <summary>
        /// Seconds left, counting down from cdTotal.
        /// </summary>
        protected float cdTimer;

        //开启技能需要消耗的钻石
        private int costDiamonds;
        /// <summary>
        /// Refreshed by CheckItemCount; zero routes a click to the diamond path.
        /// </summary>
        protected int count;
        public int skillId;
        public int itemID;
        /// <summary>
        /// Picks which number FitTextMask sizes the mask for.
        /// </summary>
        protected bool isUseDiamond;

        void OnEnable()
        {
            
        }
        void OnDisable()
        {
           
        }

        //数量变更
        public void OnEventCountChange(params object[] arr)
        {
            CheckItemCount();

            // Runs after CheckItemCount so the width uses the updated count and isUseDiamond.
            FitTextMask();
        }

        protected void Init()
        {
            // itemID must already be set, since this cached price decides whether diamonds can be
            // used at all.
            costDiamonds = Config.GetItem(itemID).price;

            count = HandlerPlayerProperty.inst.GetItemCount(itemID);

            CheckItemCount();

            cdTotal = 0;
            cdTimer = 0;

            FitTextMask();
        }

        protected void CheckItemCount()
        {
            count = HandlerPlayerProperty.inst.GetItemCount(itemID);
            numText.text = count.ToString();

            // With no price or no icon the text keeps the item count and isUseDiamond keeps its
            // last value.
            if (costDiamonds == 0 || diamondIcon == null)
            {
                return;
            }

            // Example: 0 items and a price of 200 show the icon and the text "200".
            if (count == 0)
            {
                diamondIcon.SetActive(true);
                numText.text = costDiamonds.ToString();
                isUseDiamond = true;
            }
            else
            {
                diamondIcon.SetActive(false);
                isUseDiamond = false;
            }
        }

        protected void StartCD(float duration)
        {
            bCD = true;

            cdTotal = duration;
            // Starting at cdTotal makes the first Update fill the mask completely.
            cdTimer = duration;

            CheckItemCount();
        }

        protected void StopCD()
        {
            maskImage.fillAmount = 0;

            bCD = false;
            CheckItemCount();
        }
        

        public virtual void OnClick()
        {
            // Only a warning; the click still goes on.
            if (skillId == 0)
            {
                Debug.LogWarning(gameObject.name + "   Error : UI_Skill.skillId == 0");
            }

            // 在冷却进度
            if (bCD)
            {
                MessageTip2.Inst.Show("技能正在冷却中", MessageTip2.MessageTypes.skill);
                return;
            }

            // 消耗道具
            if (count > 0)
            {
                NetSender.UseSkill(skillId, 0);
                isUseDiamond = false;
            }
            // 消耗钻石
            else
            {
                if (costDiamonds == 0)
                {
                    return;
                }

                if (Me.isShowSkillUseDiamond)
                {
                    MessageBox.Inst.Show(UseSkillDiamond, null, SetUseDiamondWarning, Config.Str("string_zuanshigoumai"));
                }
                else
                {
                    UseSkillDiamond();
                }
            }
        }

        void UseSkillDiamond()
        {
            if (HandlerPlayerProperty.inst.diamond < costDiamonds)
            {

                Shop.ShowWindow("diamond", true);
                BI.Inst.ReportBi(120078);
            }
            else
            {
                // The local balance is not touched here.
                NetSender.UseSkill(skillId, 1);
                isUseDiamond = true;
            }
        }

        protected void Update()
        {
            if (bCD)
            {
                if (cdTimer > 0)
                {
                    // Lerp between 0 and 1 equals the clamped ratio: an 18 second cooldown with 9
                    // seconds left shows a fill of 0.5.
                    maskImage.fillAmount = Mathf.Lerp(0, 1, cdTimer / cdTotal);
                }
                else
                {
                    StopCD();
                }

                // The timer is checked before it is reduced, so StopCD runs on the frame after it
                // reaches zero or below.
                cdTimer -= Time.deltaTime;
            }

        }

        protected void FitTextMask()
        {
    
          if (textMask == null)
            {
                return;
            }
    
            if (isUseDiamond)
            {
                float textWidth =
                    GetTextCodeWidth(costDiamonds) ;
                // Width is a base plus the font advance of each digit: 25 with the diamond icon,
                // 10 otherwise; e.g. a count of 12 with 9-unit digits gives 28.
                float width = 25 + textWidth;
                textMask.rectTransform.sizeDelta = new Vector2(width, 19);
            }
            else
            {
                float textWidth = GetTextCodeWidth(count);
                float width = 10 + textWidth;
                textMask.rectTransform.sizeDelta = new Vector2(width, 19);
            }
            
        }
        //计算数字文本宽度
        private float GetTextCodeWidth(int num)
        {
            float width = 0;
            char [] charArr = num.ToString().ToCharArray();
            foreach (char item in charArr)
            {
                font = numText.font;
                CharacterInfo info = new CharacterInfo();
                font.GetCharacterInfo(item, out info);
                width += info.advance;

            }
            return width;
        }

        /// <summary>
        /// 是否提示用钻石购买道具  false:提示  true:不提示
        /// </summary>
        void SetUseDiamondWarning(bool dontAskAgain)
        {
            // Only a true dontAskAgain turns the prompt off; false never turns it back on.
            if (dontAskAgain)
            {
                Me.isShowSkillUseDiamond = false;
            }
        }
    }
}
