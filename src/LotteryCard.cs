/*
 * Shows one lottery card. Before unlocking it plays flip animations and reports taps as an event
 * carrying its index. Once unlocked it shows its prize, raises a property event and animates
 * itself away. The amount, name and icon come from Config by grade and prize key, and names are
 * looked up in LotteryWindow._nameDic.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

namespace Fish {
	public class LotteryCard : MonoBehaviour {
        /// <summary>
        /// 当前奖品名称
        /// </summary>
		public Dictionary<string, string> _nameDic = new Dictionary<string, string>();
        public int cardIndex; // 传入的当前牌下标
		public Animator ani;
        public Text num;   
        public Image icon; 
        public TextMeshProUGUI pName;   
        public Button cardBtn;
        /// <summary>
        /// While true, OnBtnCard sends no event.
        /// </summary>
        public bool isTouch;

        // 在卡牌解锁后调用
		public void SetCardData (int grade,string prize){
            // 解锁后删除按钮方便点击穿透
            GameObject.Destroy (this.cardBtn.gameObject);
            // SetCardData removes the card button first, so taps pass through. The whole sequence
            // lasts about 5.5 seconds: a 2 s wait, the property event, a 0.5 s shrink and move
            // toward the seat, a 3 s wait, then the rating check, then removal.
            num.text = Utils.MoneyFormat (Config.GetLotteryPrizeNum (grade,prize),6);
			pName.text = LotteryWindow._nameDic [Config.GetLotteryPrize (grade,prize).ToString()];
			icon.sprite = Asset.LoadSprite("atlas_icon", Config.GetLotteryPrizeIcon (grade,prize));
            // 计算坐标返回操作
            Vector2 toTrans = Position.GetSeatPositionUI (Position.GetRelativeSeat (Game.seatId));
            // 播放动作 1 等待2秒 2 触发属性改变事件 3 并行运动（缩放，平移） 4 等待3秒 5 触发评论 6 移除自身
            base
                        .gameObject
                        .RunAction (
			GAction.Sequence (
				GAction.DelayTime (2),
                GAction.CallFunc (delegate {EventCenter.Trigger (PropertyEvents.event_add_property,LotteryWindow.evtId);}),
				GAction.Spawn (GAction.ScaleTo (0.5f,0,0,1),GAction.MoveTo(0.5f,toTrans)),
				GAction.DelayTime(3),
                GAction.CallFunc (
			delegate {
			// The rating popup opens only when Rating.source is positive.
			if ((Rating.source > 0)) {
                Popup.Show("ui_rating","rating");
            }
			}),
                GAction.RemoveSelf()));
            
		}
        public void OnBtnCard(){
            if(isTouch){
                return;
            }
            EventCenter.Trigger("evt_lottery_card_btn",new object[] {cardIndex});
        }

        /// <summary>
        /// 未解锁toggle 回调函数
        /// </summary>
        /// <param name="isSelect"></param>
        public void ShowCardFlip(bool isSelect){
            // Both clips restart from time 0 on layer 0, so toggling again replays the flip from
            // the start.
            if (isSelect)
            {
                ani.Play("lottery_card_flip_select", 0, 0);
            }
            else
            {
                 ani.Play("lottery_card_flip_other", 0, 0);
             }
        }

        public void SetCardButtonInfo(int grade,string prize) {
            
            // Fills the same three fields as SetCardData, without removing the button or running
            // the animation.
            num.text = Utils.MoneyFormat(Config.GetLotteryPrizeNum(grade, prize), 6);
            pName.text = LotteryWindow._nameDic[Config.GetLotteryPrize(grade, prize).ToString()];
            icon.sprite = Asset.LoadSprite("atlas_icon", Config.GetLotteryPrizeIcon(grade, prize));
        }
	}
}
