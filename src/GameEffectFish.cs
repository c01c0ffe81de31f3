/*
 * Spawns fish-related visual effects in response to fish events. It adds a boss effect node when a
 * fish appears and an entrance node when a special fish arrives. On a catch by shot, skill
 * explosion or laser it plays the death effects listed in the fish config, and it bursts gold
 * particles at the points sent by a body explosion. The boss and entrance handlers pass the raw
 * resource id through Utils.GetFishResId, add a node through GameEffect.inst.AddEffect, and then
 * copy the fish id onto that node.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
	public class GameEffectFish : MonoBehaviour
	{
		/// <summary>
		/// The three catch events share one handler, so each must carry the seat in slot 1 and the
		/// fish id in slot 3.
		/// </summary>
		private void OnEnable()
		{
			EventCenter.Listen("fish_new",OnEventFishNew);
			EventCenter.Listen("fish_body_explode", OnEventFishBodyExplode);
			EventCenter.Listen("catch_success",OnEventFishCatch);
			EventCenter.Listen("inner_skill_explode_fish",OnEventFishCatch);
			EventCenter.Listen("inner_laser_hit_fish",OnEventFishCatch);
			EventCenter.Listen("special_fish_coming",OnEventSpecialFishEnter);
		}

		private void OnDisable()
		{
			EventCenter.Ignore("fish_new",OnEventFishNew);
			EventCenter.Ignore("fish_body_explode", OnEventFishBodyExplode);
			EventCenter.Ignore("catch_success",OnEventFishCatch);
			EventCenter.Ignore("inner_skill_explode_fish",OnEventFishCatch);
			EventCenter.Ignore("inner_laser_hit_fish",OnEventFishCatch);
			EventCenter.Ignore("special_fish_coming",OnEventSpecialFishEnter);
		}

		/// <summary>
		/// Payload slots are: 0 fish id, 1 raw resource id, 2 last-wave flag.
		/// </summary>
		private void OnEventFishNew(params object[] arr)
		{
			int fishId = (int)arr[0];
			int fishResId = (int)arr[1];
			fishResId = Utils.GetFishResId(fishResId);
			bool isLastWave = (bool)arr[2];
			GameEffectBossBase effectNode = null;
			// The switch matches on the resolved id. FISH_BOSS1511 and any id without a case leave
			// effectNode null, so nothing is created or configured.
			switch (fishResId)
			{
				case FishID.FISH_BOSS1501:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1501>("1501_effect");
					break;
				case FishID.FISH_BOSS1502:
					effectNode = GameEffect.inst.AddEffect<GameEffectBossBase>("1502_effect");
					break;
				case FishID.FISH_BOSS1503:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1503>("1503_effect");
					break;
				case FishID.FISH_BOSS1504:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1504>("1504_effect");
					break;
				case FishID.FISH_BOSS1505:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1505>("1505_effect");
					break;
				case FishID.FISH_BOSS1506:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1506>("1506_effect");
					break;
				case FishID.FISH_BOSS1507:
					effectNode = GameEffect.inst.AddEffect<GameEffectBossBase>("1507_effect");
					break;
				case FishID.FISH_BOSS1508:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1508>("1508_effect");
					break;
				case FishID.FISH_BOSS1509:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1509>("1509_effect");
					break;
				case FishID.FISH_BOSS1510:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1510>("1510_effect");
					break;
				case FishID.FISH_BOSS1512:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1512>("1512_effect");
					break;
				case FishID.FISH_BOSS1601:
					effectNode = GameEffect.inst.AddEffect<GameEffectFish1601>("1601_effect");
					break;
				case FishID.FISH_BOSS1511:
					break;
			}
			if (effectNode != null)
			{
				effectNode.fishId = fishId;
				effectNode.isLastWave = isLastWave;
			}
		}

		/// <summary>
		/// If the fish or its config can no longer be found, nothing plays. Otherwise each die
		/// effect id in the config runs in listed order, and unknown ids are skipped.
		/// </summary>
		private void OnEventFishCatch(params object[] arr)
		{
			int seatId = (int)arr[1];
			int fishId = (int)arr[3];
			var fish = GameView.inst.GetFishByFishId(fishId);
			if (fish == null)
			{
				return;
			}
			Vector2 fishPos = GameView.inst.GetFishPosUI(fishId);
			var fishCfg = Config.GetFish(fish.fishResId);
			if (fishCfg == null)
			{
				return;
			}
			//死亡效果
			foreach (int ef in fishCfg.dieEffect)
			{
				switch (ef)
				{
					case DieEffectID.STOP_ANIM:
						GameEffect.inst.DieEffectStopAnim(fish);
						break;
					case DieEffectID.FASTER_ANIM:
						GameEffect.inst.DieEffectFastAnim(fish);
						break;
					case DieEffectID.CATCH_ANIM:
						GameEffect.inst.DieEffectCatchAnim(fish);
						break;
					case DieEffectID.ZOOM_OUT_FADE:
						GameEffect.inst.DieEffectZoomOutFade(fish);
						break;
					case DieEffectID.RAND_ROTATE:
						GameEffect.inst.DieEffectRandRotate(fish);
						break;
					case DieEffectID.ZOOM_IN_1:
						GameEffect.inst.DieEffectZoomIn1(fish);
						break;
					case DieEffectID.ZOOM_IN_2:
						GameEffect.inst.DieEffectZoomIn2(fish);
						break;
					case DieEffectID.SHAKE:
						GameEffect.inst.DieEffectShake(fish);
						break;
					case DieEffectID.FADE_OUT_1:
						GameEffect.inst.DieEffectFadeout1(fish);
						break;
					case DieEffectID.FADE_OUT_2:
						GameEffect.inst.DieEffectFadeout2(fish);
						break;
					case DieEffectID.ROTATE_FADE:
						GameEffect.inst.DieEffectRotateFade(fish);
						break;
					case DieEffectID.ROTATE_FADE_2:
						GameEffect.inst.DieEffectRotateFade2(fish);
						break;
					case DieEffectID.SCREEN_SHAKE_1:
						GameEffect.inst.ScreenShake_1();
						break;
					case DieEffectID.SCREEN_SHAKE_2:
						GameEffect.inst.ScreenShake_2();
						break;
					case DieEffectID.SCREEN_SHAKE_3:
						GameEffect.inst.ScreenShake_2();
						break;
					case DieEffectID.STAR_PARTICLE_SMALL:
						GameEffect.inst.Star_Particle_Small(fishPos);
						break;
					case DieEffectID.STAR_PARTICLE_BIG:
						GameEffect.inst.Star_Particle_Big(fishPos);
						break;
					case DieEffectID.SMOKE_PARTICLE:
						GameEffect.inst.Smoke_Particle(fishPos);
						break;
					case DieEffectID.FIREWORK_PARTICLE:
						GameEffect.inst.Firework_Particle(fishPos);
						break;
					case DieEffectID.EXPLODE_FLASH:
						GameEffect.inst.Explode_Flash(fishPos);
						break;
					case DieEffectID.GOLD_EXPLODE:
						GameEffect.inst.Gold_Explode(fishPos);
						break;
					case DieEffectID.FIREWORK_BLUE:
						GameEffect.inst.Firework_Blue(fishPos);
						break;
					case DieEffectID.FIREWORK_YELLOW:
						GameEffect.inst.Firework_Yellow(fishPos);
						break;
					case DieEffectID.GOLD_BIG_EXPLODE:
						GameEffect.inst.GoldBigExplode(fish);
						break;
				}
			}
		}

		/// <summary>
		/// Payload slots are: 0 fish id, 1 raw resource id. Most bosses use the plain
		/// GameEffectEnter component, while 1501, 1502, 1505, 1506 and 1508 use their own
		/// GameEffectEnter types. 1505 and 1506 load prefabs whose names end in _enterEffect.
		/// </summary>
		private void OnEventSpecialFishEnter(params object[] arr)
		{
			int fishId = (int)arr[0];
			int fishResId = (int)arr[1];
			fishResId = Utils.GetFishResId(fishResId);
			GameEffectEnter effectNode = null;
			// 1404, 1405, 1509, 1510, 1511 and any id without a case get no entrance node.
			switch (fishResId)
			{
				case FishID.FISH_BOSS1401:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1401_effect");
					break;
				case FishID.FISH_BOSS1402:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1402_effect");
					break;
				case FishID.FISH_BOSS1403:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1403_effect");
					break;
				case FishID.FISH_BOSS1404:
					break;
				case FishID.FISH_BOSS1405:
					break;
				case FishID.FISH_BOSS1406:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1406_effect");
					break;
				case FishID.FISH_BOSS1407:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1407_effect");
					break;
				case FishID.FISH_BOSS1408:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1408_effect");
					break;
				case FishID.FISH_BOSS1409:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1409_effect");
					break;
				case FishID.FISH_BOSS1410:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1410_effect");
					break;
				case FishID.FISH_BOSS1501:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter1501>("1501_effect");
					break;
				case FishID.FISH_BOSS1502:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter1502>("1502_effect");
					break;
				case FishID.FISH_BOSS1503:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1503_effect");
					break;
				case FishID.FISH_BOSS1504:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1504_effect");
					break;
				case FishID.FISH_BOSS1505:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter1505>("1505_enterEffect");
					break;
				case FishID.FISH_BOSS1506:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter1506>("1506_enterEffect");
					break;
				case FishID.FISH_BOSS1507:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1507_effect");
					break;
				case FishID.FISH_BOSS1508:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter1508>("1508_effect");
					break;
				case FishID.FISH_BOSS1511:
					break;
				case FishID.FISH_BOSS1512:
					effectNode = GameEffect.inst.AddEffect<GameEffectEnter>("1512_effect");
					break;
				case FishID.FISH_BOSS1509:
					break;
				case FishID.FISH_BOSS1510:
					break;
			}
			if (effectNode != null)
			{
				effectNode.fishId = fishId;
				// The node stores the resolved resource id, not the raw one from the event.
				effectNode.fishResId = fishResId;
			}
		}

		/// <summary>
		/// arr[0] holds world-space points, and each point gets its own gold_explode particle
		/// system parented to this transform. An empty list spawns nothing.
		/// </summary>
		private void OnEventFishBodyExplode(params object[] arr)
		{
			var ptList = (List<Vector2>)arr[0];
			foreach (Vector2 pt in ptList)
			{
				// InverseTransformPoint maps the world point into this transform's local space,
				// and the conversion to Vector2 drops the z component.
				Vector2 uiPt = transform.InverseTransformPoint(pt);
				var effectNode = Asset.LoadPrefab<ParticleSystem>(transform, "effect", "gold_explode");
				effectNode.transform.localPosition = uiPt;
				var main = effectNode.main;
				// With stopAction set to Destroy, Unity destroys the particle GameObject once the
				// system stops, so this class keeps no reference for cleanup.
				main.stopAction = ParticleSystemStopAction.Destroy;
			}
		}
	}
}
