/*
 * Turns drop and catch events into on-screen reward flights. It subscribes to five events while
 * enabled and unpacks each event's positional object array. Each reward entry is then sent by item
 * id to a Drop helper. Gold fans out through the fish config's moneyEffect list into GameEffect
 * animations, while diamonds, items and crystals each load a flyer prefab that travels from the
 * fish to either the seat's fire position or the boss score panel. Only for the local seat,
 * diamond, item and crystal drops also register a property event with HandlerPlayerProperty and
 * play a sound; other seats get the flight alone.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

namespace Fish
{
	public class GameEffectDrop: MonoBehaviour
	{
		/// <summary>
		/// catch_success and big_monster_drop share one handler, so both events must send the same
		/// payload layout; each Listen here is paired with an Ignore in OnDisable using the same
		/// delegate.
		/// </summary>
		private void OnEnable()
		{
			EventCenter.Listen("catch_success", OnEventCatchSuccess);
			EventCenter.Listen("big_monster_drop", OnEventCatchSuccess);
			EventCenter.Listen("inner_skill_explode_fish", OnEventSkillExplode);
			EventCenter.Listen("inner_laser_hit_fish", OnEventLaserCatch);
			EventCenter.Listen("EVT_DROP_IN_GAME", OnEventDrop);
		}

		private void OnDisable()
		{
			EventCenter.Ignore("catch_success", OnEventCatchSuccess);
			EventCenter.Ignore("big_monster_drop", OnEventCatchSuccess);
			EventCenter.Ignore("inner_skill_explode_fish", OnEventSkillExplode);
			EventCenter.Ignore("inner_laser_hit_fish", OnEventLaserCatch);
			EventCenter.Ignore("EVT_DROP_IN_GAME", OnEventDrop);
		}

		/// <summary>
		/// The payload holds the reward list in arr[0] and the UI drop position in arr[1]. Only the
		/// first reward entry is read, and an empty array returns before any cast.
		/// </summary>
		private void OnEventDrop(object[] arr)
		{
            if(arr.Length == 0)
            {
                return;
            }

			int seatId = Game.seatId;
			var msgs = (List<MsgCommonItem>)arr[0];
			Vector2 fishPos = (Vector2)arr[1];
			MsgCommonItem item = msgs[0];
			switch (item.itemId)
			{
				case ItemID.GOLD:
					// Gold uses the no-delay pie animation with both flags set to true.
					GameEffect.inst.GoldPieNodelay(Game.seatId, fishPos, item.itemCount, true, true);
					break;
				case ItemID.DIAMOND:
					DropDiamond(Game.seatId, item.itemCount, fishPos, true);
					break;
				default:
					// Other items fly one at a time. For example, a count of 3 loads three flyers
					// with itemCount 1, each offset from the fish by a random x in [-100, 100] and
					// a random y in [-60, 30].
					for (int k = 0; k < item.itemCount; k++)
					{
						DropItem(seatId, item.itemId, 1, new Vector2(fishPos.x + UnityEngine.Random.Range(-100f, 100f), fishPos.y + UnityEngine.Random.Range(-60f, 30f)), true);
					}
					break;
			}
		}
		/// <summary>
		/// Payload slots are: 1 seat, 3 fish id, 4 reward list, 5 fire id, 6 property-change flag.
		/// A null list, or a fish that GameView no longer finds, ends the handler before any effect
		/// plays.
		/// </summary>
		private void OnEventCatchSuccess(params object[] arr)
		{
			var msgs = (List<MsgCommonItem>)arr[4];
			if (msgs == null)
			{
				return;
			}
			int fishId = (int)arr[3];
			var fish = GameView.inst.GetFishByFishId(fishId);
			if (fish == null)
			{
				return;
			}
			int index = (int)arr[0];
			int seatId = (int)arr[1];
			int fireId = (int)arr[5];
			bool isPropertyChange = (bool)arr[6];
			Vector2 fishPos = GameView.inst.GetFishPosUI(fishId);
			var cfg = Config.GetFish(fish.fishResId);
			// Each reward entry is handled on its own, so one catch can play several different
			// drops at the same fish position.
			for (int i = 0, length = msgs.Count; i < length; i++)
			{
				MsgCommonItem item = msgs[i];
				switch (item.itemId)
				{
					// Weapon-modifier ids are skipped with continue and get no drop animation.
					case ItemID.WEAPON_POS_CHANGE:
					case ItemID.WEAPON_LIMIT_ADD:
					case ItemID.WEAPON_DRAGON_BONE_BORN_POS:
					case ItemID.WEAPON_DRAGON_BONE_TOP_POS:
					case ItemID.WEAPON_DRAGON_BONE_CENTER_POS:
					case ItemID.WEAPON_COOL_TIME_REDUCE:
					case ItemID.WEAPON_HURT_HIGH:
					case ItemID.WEAPON_FIRE_COOL_ACCELERATE:
					case ItemID.WEAPON_FIRE_COOL_COUNT_DOWN:
						continue;
					case ItemID.NUM:
						DropNum(seatId, fishPos, item.itemCount);
						break;
					case ItemID.GOLD:
						// The isPropertyChange parameter is fixed to true here, while the event's
						// own flag is passed as isRecovery.
						DropGold(seatId, fish.fishResId, fishId, fishPos, cfg.moneyEffect, item.itemCount, fireId, true, isPropertyChange);
						break;
					case ItemID.DIAMOND:
						DropDiamond(seatId, item.itemCount, fishPos, isPropertyChange);
						break;
					case ItemID.ITEM_FREEZE:
					case ItemID.ITEM_MULTI:
					case ItemID.ITEM_BOMB1:
					case ItemID.ITEM_BOMB2:
					case ItemID.ITEM_SHARK:
						DropItem(seatId, item.itemId, item.itemCount, fishPos, isPropertyChange);
						break;
					case ItemID.LASER1:
					case ItemID.LASER2:
					case ItemID.LASER3:
					case ItemID.LASER4:
						// Laser rewards from FISH_BOSS1510 are skipped and show no laser drop.
						if (fish.fishResId == FishID.FISH_BOSS1510)
						{
							continue;
						}
						DropLaser(seatId, item.itemId, item.itemCount, fishPos, item.gain, isPropertyChange);
						break;
					case ItemID.CRYSTAL1:
					case ItemID.CRYSTAL2:
					case ItemID.CRYSTAL3:
					case ItemID.CRYSTAL4:
						DropCrystal(seatId, item.itemId, item.itemCount, fishPos, isPropertyChange);
						break;
					case ItemID.MINI_CARD:
						// Mini cards and arena score and bullets are only forwarded as events
						// carrying the seat with either the position or the count; this class
						// draws nothing for them.
						EventCenter.Trigger("drop_mini_card", seatId, fishPos);
						break;
					case ItemID.ARENA_SCORE:
						EventCenter.Trigger("arena_sync_score",seatId,item.itemCount);
						break;
					case ItemID.ARENA_BULLET:
						EventCenter.Trigger("arena_sync_bullet", seatId, item.itemCount);
						break;
				}
			}
		}

		/// <summary>
		/// Payload slots are: 1 seat, 3 fish id, 4 base gold, 6 weapon id, 7 property flag, where
		/// null counts as true. Fish whose resource id is above 1200 get no gold here, and a
		/// missing fish config drops nothing.
		/// </summary>
		private void OnEventSkillExplode(params object[] arr)
		{
			int fishId = (int)arr[3];
			FishView fish = GameView.inst.GetFishByFishId(fishId);
			if (fish == null)
			{
				return;
			}
            if(fish.fishResId > 1200)
            {
                return;
            }
			int index = (int)arr[0];
			int seatId = (int)arr[1];
			int baseGold = (int)arr[4];
			float gain = (float)arr[5];
			int weaponId = (int)arr[6];
			bool isPropertyChange = (arr[7] == null ? true : (bool)arr[7]);
			Vector2 fishPos = GameView.inst.GetFishPosUI(fishId);
			var cfg = Config.GetFish(fish.fishResId);
			if (cfg != null)
			{
				// Skill kills pass false for isPropertyChange, so no money effect is flagged; the
				// event flag goes to isRecovery.
				DropGold(seatId, fish.fishResId, fishId, fishPos, cfg.moneyEffect, baseGold, weaponId, false, isPropertyChange);
			}
		}

		/// <summary>
		/// Handles laser hits with the same slots as the catch handler, except that slot 5 is the
		/// weapon id. The payload carries no property flag, so every drop here uses recovery true,
		/// and gold effects are never flagged. Sharks, lasers and weapon modifiers have no case and
		/// are ignored.
		/// </summary>
		private void OnEventLaserCatch(params object[] arr)
		{
			var msgs = (List<MsgCommonItem>)arr[4];
			if (msgs == null)
			{
				return;
			}
			int fishId = (int)arr[3];
			var fish = GameView.inst.GetFishByFishId(fishId);
			if (fish == null)
			{
				return;
			}
			int index = (int)arr[0];
			int seatId = (int)arr[1];
			int weaponId = (int)arr[5];
			Vector2 fishPos = GameView.inst.GetFishPosUI(fishId);
			var cfg = Config.GetFish(fish.fishResId);
			for (int i = 0, length = msgs.Count; i < length; i++)
			{
				MsgCommonItem item = msgs[i];
				switch (item.itemId)
				{
					case ItemID.NUM:
						DropNum(seatId, fishPos, item.itemCount);
						break;
					case ItemID.GOLD:
						DropGold(seatId, fish.fishResId, fishId, fishPos, cfg.moneyEffect, item.itemCount, weaponId, false, true);
						break;
					case ItemID.DIAMOND:
						DropDiamond(seatId, item.itemCount, fishPos, true);
						break;
					case ItemID.ITEM_FREEZE:
					case ItemID.ITEM_MULTI:
					case ItemID.ITEM_BOMB1:
					case ItemID.ITEM_BOMB2:
						DropItem(seatId, item.itemId, item.itemCount, fishPos, true);
						break;
					case ItemID.CRYSTAL1:
					case ItemID.CRYSTAL2:
					case ItemID.CRYSTAL3:
					case ItemID.CRYSTAL4:
						DropCrystal(seatId, item.itemId, item.itemCount, fishPos, true);
						break;
					case ItemID.MINI_CARD:
						EventCenter.Trigger("drop_mini_card", seatId, fishPos);
						break;
					case ItemID.ARENA_SCORE:
						EventCenter.Trigger("arena_sync_score", seatId, item.itemCount);
						break;
					case ItemID.ARENA_BULLET:
						EventCenter.Trigger("arena_sync_bullet", seatId, item.itemCount);
						break;
				}
			}
		}

		/// <summary>
		/// Plays one gold animation for each entry of moneyEffect, in array order. Ids 1 to 4
		/// receive both flags, 5 and 6 only show the amount, and other ids do nothing. An empty
		/// array plays nothing, because the loop body that reads the last element never runs.
		/// </summary>
		public void DropGold(int seatId, int fishResId, int fishId, Vector2 fishPos, int[] moneyEffect, int gold, int weaponId, bool isPropertyChange, bool isRecovery)
		{
			for (int i = 0, length = moneyEffect.Length; i < length; i++)
			{
				int mEffect = moneyEffect[i];
				//最后一个元素为金额实际添加效果
				bool truePropertyChange = isPropertyChange;
				// Entries below the last value lose the caller's flag. For {1, 3} with
				// isPropertyChange true, effect 1 runs with false and effect 3 with true. A
				// repeated top value, as in {3, 3}, keeps the flag on both.
				if (mEffect < moneyEffect[length - 1])
				{
					truePropertyChange = false;
				}
				switch (mEffect)
				{
					case 1:
						GameEffect.inst.GoldFly(seatId, fishResId, fishPos, gold, weaponId, truePropertyChange, isRecovery);
						break;
					case 2:
						GameEffect.inst.GoldPie(seatId, fishPos, gold, truePropertyChange, isRecovery);
						break;
					case 3:
						GameEffect.inst.GoldScroll(seatId, fishPos, fishId, fishResId, gold, truePropertyChange, isRecovery);
						break;
					case 4:
						GameEffect.inst.GoldTurntable(seatId, fishPos, fishId, fishResId, gold, weaponId, truePropertyChange, isRecovery);
						break;
					case 5:
						GameEffect.inst.FloatScroll(seatId, fishId, fishResId, fishPos, gold);
						break;
					case 6:
						GameEffect.inst.FloatTurntable(seatId, fishId, fishResId, fishPos, gold);
						break;
					default:
						break;
				}
			}
		}

		private void DropNum(int seatId, Vector2 fishPos, int gold)
		{
			GameEffect.inst.GoldNum(seatId, fishPos, gold);
		}

		/// <summary>
		/// Loads a diamond flyer that goes from the fish to the seat's fire position when
		/// isRecovery is true, and to the boss score panel otherwise.
		/// </summary>
		private void DropDiamond(int seatId, int count, Vector2 fishPos, bool isRecovery)
		{
			var diamondFly = Asset.LoadPrefab<GameEffectDiamondFly>(transform, "effect", "diamond_fly");
			diamondFly.ptFrom = fishPos;
			// The seat is mapped through Position.GetRelativeSeat before the fire position is
			// looked up.
			diamondFly.ptTo = isRecovery ? Position.GetFirePositionUI(Position.GetRelativeSeat(seatId)) : Position.GetBossScorePanelPositionUI();
			diamondFly.seatId = seatId;
			diamondFly.count = count;
			// Only the local seat registers the property event, and the returned event id is
			// handed to the flyer.
			if (seatId == Game.seatId)
			{
				var evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(2, count, 102);
				diamondFly.evtId = evtId;
				Audio.PlayEffect("drop_diamond");
			}
		}

		/// <summary>
		/// Routes the flight like DropDiamond, but the whole itemCount rides on one flyer, and the
		/// registered event id is not kept.
		/// </summary>
		private void DropItem(int seatId, int itemId, int itemCount, Vector2 fishPos, bool isRecovery)
		{
			var itemFly = Asset.LoadPrefab<GameEffectItemFly>(transform, "effect", "item_fly");
			itemFly.ptFrom = fishPos;
			itemFly.ptTo = isRecovery ? Position.GetFirePositionUI(Position.GetRelativeSeat(seatId)) : Position.GetBossScorePanelPositionUI();
			itemFly.seatId = seatId;
			itemFly.itemCount = itemCount;
			itemFly.itemId = itemId;
			if (seatId == Game.seatId)
			{
				// The shark popup is shown only to the player who received the drop.
				if (itemId == ItemID.ITEM_SHARK)
				{
					Popup.Show("ui_activity_hunt_shark", "drop_torpedo");
				}
				HandlerPlayerProperty.inst.RegisterPropertyEvent(3, itemCount, itemId);
				Audio.PlayEffect("drop_item");
			}
		}

		/// <summary>
		/// Play receives the seat, item, count and fish position and runs the flight. For the local
		/// seat, this method only plays a sound and registers no property event.
		/// </summary>
		public void DropLaser(int seatId, int itemId, int itemCount, Vector2 fishPos, int gain, bool isRecovery)
		{
			var laserFly = Asset.LoadPrefab<GameEffectDropLaser>(transform, "effect", "drop_laser");
			laserFly.Play(seatId, itemId, itemCount, fishPos);

			if (seatId == Game.seatId)
			{
				Audio.PlayEffect("drop_crystal");
			}
		}

		/// <summary>
		/// Routes the flight like DropItem, but loads the crystal flyer prefab instead.
		/// </summary>
		private void DropCrystal(int seatId, int itemId, int itemCount, Vector2 fishPos, bool isRecovery)
		{
			var crystalFly = Asset.LoadPrefab<GameEffectCrystalFly>(transform, "effect", "crystal_fly");
			crystalFly.ptFrom = fishPos;
			crystalFly.ptTo = isRecovery ? Position.GetFirePositionUI(Position.GetRelativeSeat(seatId)) : Position.GetBossScorePanelPositionUI();
			crystalFly.seatId = seatId;
			crystalFly.itemCount = itemCount;
			crystalFly.itemId = itemId;
			// Crystals register as items do, after a 3-second delay, keyed by their item id.
			if (seatId == Game.seatId)
			{
				HandlerPlayerProperty.inst.RegisterPropertyEvent(3, itemCount, itemId);
				Audio.PlayEffect("drop_crystal");
			}
		}
	}
}
