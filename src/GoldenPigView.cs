/*
 * Drives the golden-pig overlay from EventCenter messages. Two seconds after Start it restores the
 * title or the incoming animation from GoldenPig's state. While enabled, it spawns the intro, slot
 * and lucky prefabs as the event proceeds. The die event records the fish's UI position that every
 * slot prefab starts from. Disabling resets GoldenPig's state to -1 and clears inGoldenPig.
 */
namespace Fish
{
	using UnityEngine;
	using UnityEngine.UI;

	public class GoldenPigView : MonoBehaviour
	{
		private void Start()
		{
			Invoke("ShowPanel", 2.0f);
		}

		private void ShowPanel()
		{
			// A negative state shows the title only while inGoldenPig is set; 0 hides it, 1
			// replays the incoming animation and 2 shows the title.
			if (GoldenPig.inst.goldPigState < 0)
			{
				if (GoldenPig.inst.inGoldenPig)
				{
					EventCenter.Trigger("EVT_TASK_TITLE_SHOW", "ui_golden_pig", "pig_title");
				}
			}
			else if (GoldenPig.inst.goldPigState == 0)
			{
				EventCenter.Trigger("pig_hide_title");
				EventCenter.Trigger("EVT_TASK_TITLE_HIDE", "ui_golden_pig", "pig_title");
			}
			else if (GoldenPig.inst.goldPigState == 1)
			{
				OnEventGoldenPigStart();
			}
			else if (GoldenPig.inst.goldPigState == 2)
			{
				EventCenter.Trigger("EVT_TASK_TITLE_SHOW", "ui_golden_pig", "pig_title");
			}
		}

		private void OnEnable()
		{
			EventCenter.Listen("game_pig_ready", OnEventGoldenPigStart);
			EventCenter.Listen("game_pig_intro", OnEventShowGoldenPigIntro);
			EventCenter.Listen("game_pig_slot", OnEventShowGoldenPigSlot);
			EventCenter.Listen("game_pig_slot_end", OnEventShowGoldenPigSlotEnd);
			EventCenter.Listen("game_pig_die", OnEventShowGoldenPigDie);
		}

		private void OnDisable()
		{
			GoldenPig.inst.goldPigState = -1;
			GoldenPig.inst.inGoldenPig = false;
			EventCenter.Ignore("game_pig_ready", OnEventGoldenPigStart);
			EventCenter.Ignore("game_pig_intro", OnEventShowGoldenPigIntro);
			EventCenter.Ignore("game_pig_slot", OnEventShowGoldenPigSlot);
			EventCenter.Ignore("game_pig_slot_end", OnEventShowGoldenPigSlotEnd);
			EventCenter.Ignore("game_pig_die", OnEventShowGoldenPigDie);
		}

		/// <summary>
		/// Set by the die event, and zero until one arrives.
		/// </summary>
		private Vector2 fishPos;
		private void OnEventGoldenPigStart(params object[] arr)
		{
			Asset.LoadPrefab<GoldenPigComing>(transform, "ui_golden_pig", "pig_coming");
			EventCenter.Trigger("EVT_TASK_TITLE_SHOW", "ui_golden_pig", "pig_title");
		}

		private void OnEventShowGoldenPigIntro(params object[] arr)
		{
			Asset.LoadPrefab(transform, "ui_golden_pig", "pig_intro");
		}

		private int seatId;
		private void OnEventShowGoldenPigSlot(params object[] arr)
		{
			seatId = (int)arr[0];
			// The local player's slot rises to y 50 with light stages 1 and 2 around a one-second
			// hold; slots for other seats wait a second and then fly beside that seat's battery.
			if (seatId == Game.seatId)
			{
				GoldenPigSlot goldenPigSlot = Asset.LoadPrefab<GoldenPigSlot>(transform, "ui_golden_pig", "pig_slot");
				goldenPigSlot.transform.localPosition = fishPos;
				goldenPigSlot.SetSeatId(seatId);

				goldenPigSlot.gameObject.RunAction(GAction.Sequence(
					GAction.CallFunc(() =>
					{
						goldenPigSlot.ShowLight(1);
					}),
					GAction.Spawn(
					              GAction.MoveTo(0.66f, new Vector3(0, 50, 0)),
									GAction.CallFunc(() =>
									{
										goldenPigSlot.SetAnimationType(1);
									})
								  ),
					GAction.DelayTime(1f),
					GAction.CallFunc(() =>
					{
						goldenPigSlot.ShowLight(2);
					})
				));
			}
			else
			{
				var relativeSeat = Position.GetRelativeSeat(this.seatId);
				var batteryPos = Position.GetBatteryPositionUI(relativeSeat);
				// For relative seats up to 2 the target is raised by 200; for the others it is
				// lowered by 200.
				if (relativeSeat <= 2)
				{
					batteryPos.y += 200;
				}
				else
				{
					batteryPos.y -= 200;
				}
				// The flight keeps a speed of 568 units per second, so a 1136-unit distance takes
				// 2 s.
				var flyTime = Vector2.Distance(fishPos, batteryPos) / 568f;
				GoldenPigSlot goldenPigSlot = Asset.LoadPrefab<GoldenPigSlot>(transform, "ui_golden_pig", "pig_slot");
				goldenPigSlot.transform.localPosition = fishPos;
				goldenPigSlot.SetSeatId(seatId);
				goldenPigSlot.gameObject.RunAction(GAction.Sequence(
					GAction.DelayTime(1.0f),
					GAction.MoveTo(flyTime, batteryPos),
					GAction.CallFunc(() =>
					{
						goldenPigSlot.SetAnimationType(6);
					})
				));
			}
		}

		private void OnEventShowGoldenPigDie(params object[] arr)
		{
			int fishId = (int)arr[0];
			fishPos = GameView.inst.GetFishPosUI(fishId);
		}

		private void OnEventShowGoldenPigSlotEnd(params object[] arr)
		{
			if (seatId == Game.seatId)
			{
				// Only the local player gets the lucky panel, five seconds after the slot ends;
				// seatId holds the seat from the last slot event.
				Invoke("ShowLucky", 5f);
			}
		}

		private void ShowLucky()
		{
			Asset.LoadPrefab<GoldenPigLucky>(transform, "ui_golden_pig", "pig_lucky");
		}
	}
}
