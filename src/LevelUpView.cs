/*
 * Queues "lvup_old" level-up events and shows them one panel at a time. The head of _list is the
 * panel on screen, and each "hide_level_up" from that panel removes the head and opens the next.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
	public class LevelUpView : MonoBehaviour
	{
		public class LevelUpData
		{
			public int level;
			public int chip;
			public int dmd;
			public Dictionary<int, int> items;
		}

		public List<LevelUpData> _list = new List<LevelUpData>();

		private void OnEnable()
		{
			EventCenter.Listen("lvup_old", OnEventLevelUp);
			EventCenter.Listen("hide_level_up", OnEventHideLevelUp);
		}

		private void OnDisable()
		{
			EventCenter.Ignore("lvup_old", OnEventLevelUp);
			EventCenter.Ignore("hide_level_up", OnEventHideLevelUp);
		}

		//获得升级界面
		private void OnEventLevelUp(params object[] arr)
		{
			LevelUpData data = new LevelUpData();
			data.level = (int)arr[0];
			data.chip = (int)arr[1];
			data.dmd = (int)arr[2];
			data.items = (Dictionary<int, int>)arr[3];
			//刚开始弹升级界面
			_list.Add(data);
			// A panel is created only when the list was empty before this add; later arrivals wait
			// in the list.
			if (_list.Count == 1)
			{
				LevelUpData head = _list[0];
				LevelUp levelUp = Asset.LoadPrefab<LevelUp>(transform, "ui_game", "level_up");
				levelUp.Init(head.level, head.chip, head.dmd, head.items);
			}
		}

		//移除之前升级界面，获得下一条升级消息
		private void OnEventHideLevelUp(params object[] arr)
		{
			// This guard keeps a hide event on an empty list from throwing.
			if (_list.Count > 0)
			{
				_list.RemoveAt(0);
			}
			if (_list.Count > 0)
			{
				LevelUpData head = _list[0];
				LevelUp levelUp = Asset.LoadPrefab<LevelUp>(transform, "ui_game", "level_up");
				levelUp.Init(head.level, head.chip, head.dmd, head.items);
			}
		}
	}
}
