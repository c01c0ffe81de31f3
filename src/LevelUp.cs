/*
 * Plays the level-up reward panel. Init registers three pending property gains (diamonds, item
 * 3101 and freeze items) with HandlerPlayerProperty, fills the labels and icons, and starts the
 * show and loop animations. OnBtnGet plays the hide animation and destroys the panel when it ends.
 * It also tells LevelUpView to show the next queued level-up, flies the reward icons toward the
 * player's seat in the game scene, and fires the three registered events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Fish
{
	public class LevelUp : MonoBehaviour
	{
		private Animation anim;

		public Text textLevel;
		public Text count1;
		public Text count2;
		public Text count3;
		public Image icon1;
		public Image icon2;
		public Image icon3;

		private int gainGold;
		private int gainDiamond;

		public int evtId1;
		public int evtId2;
		public int evtId3;

		private Dictionary<int, int> gainItems;

		//设置奖励
		public void Init(int level, int gold, int diamond, Dictionary<int, int> items)
		{
			gainGold = gold;
			gainDiamond = diamond;
			gainItems = items;

			// The returned ids are fired later in OnBtnGet through event_add_property; items must
			// contain the keys 3101 and ITEM_FREEZE, or the lookups throw KeyNotFoundException.
			evtId1 = HandlerPlayerProperty.inst.RegisterPropertyEvent(10f, gainDiamond, 102);
			evtId2 = HandlerPlayerProperty.inst.RegisterPropertyEvent(10f, gainItems[3101], 3101);
			evtId3 = HandlerPlayerProperty.inst.RegisterPropertyEvent(10f, gainItems[ItemID.ITEM_FREEZE], ItemID.ITEM_FREEZE);

			textLevel.text = level.ToString();
			count1.text = diamond.ToString();
			count2.text = items[3101].ToString();
			count3.text = items[ItemID.ITEM_FREEZE].ToString();

			icon1.sprite = Asset.LoadSprite("atlas_icon", "icon_diamond");
			icon2.sprite = Asset.LoadSprite("atlas_icon", "icon_lock");
			icon3.sprite = Asset.LoadSprite("atlas_icon", "icon_frozen");

			anim = GetComponent<Animation>();
			anim.Play("level_up_show");
			anim.PlayQueued("level_up_loop");

			Audio.PlayEffect("level_up");


		}


		//点击获得按钮
		public void OnBtnGet()
		{
			anim.Play("level_up_hide");
			// Destruction waits for the hide clip's length so the animation can finish.
			Destroy(gameObject, anim.GetClip("level_up_hide").length);
			EventCenter.Trigger("hide_level_up");
			ItemRecovery();

			EventCenter.Trigger(PropertyEvents.event_add_property, evtId1);
			EventCenter.Trigger(PropertyEvents.event_add_property, evtId2);
			EventCenter.Trigger(PropertyEvents.event_add_property, evtId3);
		}



		private float recoveryTime = 1f;
		private void ItemRecovery()
		{
			// The fly-back runs only in the scene named "game"; elsewhere the panel just hides.
			if (SceneManager.GetActiveScene().name == "game")
			{
				ItemRecoveryGame();
			}
		}

		/*game内的回收动画需要根据位置做不同动画*/
		private void ItemRecoveryGame()
		{
			int relativeSeat = Position.GetRelativeSeat(Game.seatId);
			var diaTarget = Position.GetPropertyPositionUI(relativeSeat);
			// The diamond target is 100 units above the seat's property position, and the two item
			// counts fly to the cannon position; all three shrink to 0.1 scale over recoveryTime
			// with quadratic ease-out.
			diaTarget += new Vector2(0, 100);

			var itemTarget = Position.GetCannonPositionUI(relativeSeat);
			count1.transform.parent.gameObject.RunAction(GAction.Spawn(
					GAction.MoveTo(recoveryTime, diaTarget).Ease(EaseType.QuadOut),
					GAction.ScaleTo(recoveryTime, 0.1f, 0.1f, 1.0f).Ease(EaseType.QuadOut)
					));
			count2.transform.parent.gameObject.RunAction(GAction.Spawn(
					GAction.MoveTo(recoveryTime, itemTarget).Ease(EaseType.QuadOut),
					GAction.ScaleTo(recoveryTime, 0.1f, 0.1f, 1.0f).Ease(EaseType.QuadOut)
					));
			count3.transform.parent.gameObject.RunAction(GAction.Spawn(
					GAction.MoveTo(recoveryTime, itemTarget).Ease(EaseType.QuadOut),
					GAction.ScaleTo(recoveryTime, 0.1f, 0.1f, 1.0f).Ease(EaseType.QuadOut)
					));
		}
	}
}
