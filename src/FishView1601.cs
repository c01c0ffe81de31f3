/*
 * Fish view that, while enabled, reacts to big_monster_update_hp events. It shows the lost hp at
 * the fish's UI position along with bursts of particles, flashes and a screen shake. When the fish
 * escapes, it plays run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fish
{
	public class FishView1601 : FishView
	{
		private void OnEnable()
		{
			EventCenter.Listen("big_monster_update_hp", OnEvtUpdateHp);
		}

		private void OnDisable()
		{
			EventCenter.Ignore("big_monster_update_hp", OnEvtUpdateHp);
		}

		private void OnEvtUpdateHp(object[] arr)
		{
            // Payload index 1 holds the original hp and index 2 the current hp, both as boxed
            // longs.
            long curHp = (long)arr[2];
            long originHp = (long)arr[1];

            var pos = GameView.inst.GetFishPosUI(fishId);
            GameEffect.inst.BeastLoseHp(pos, curHp, originHp);
            GameEffect.inst.Star_Particle_Big(pos, 1.5f);
            GameEffect.inst.Smoke_Particle(pos, 2.5f);
            GameEffect.inst.Explode_Flash(pos, 2.5f);
            GameEffect.inst.ScreenShake_3();
            GameEffect.inst.Firework_Particle(pos, 1.3f);
            GameEffect.inst.Firework_Blue(pos, 1.3f);
		}

		public override void Die(int reason, int seatId = 0, List<MsgCommonItem> items = null)
		{
			// Only reason 1 is handled; other reasons do nothing and base.Die is not called.
			switch (reason)
			{
				case 1: animatorBone.Play("run");break;//escape
			}
		}
	}
}
