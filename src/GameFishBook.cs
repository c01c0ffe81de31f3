/*
 * Fish book window that links each child toggle of the group to the image with the same index,
 * showing it while the toggle is on. It then selects the first tab.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fish
{
	public class GameFishBook : WindowBase
	{
		public UIToggleGroupFnt group;
		public Image[] imgs;

		void Start()
		{
			group.Refresh();

			Transform t = group.transform;
			for (int i = 0, imax = t.childCount; i < imax; i++)
			{
				// Copied inside the loop so each listener captures its own index rather than the
				// final value of i.
				int tabIndex = i;
				Toggle toggle = t.GetChild(i).GetComponent<Toggle>();
				toggle.onValueChanged.AddListener(delegate (bool value) {
					OnSelectTab(tabIndex, value);
				});
			}
			SelectTab(0);
		}

		private void SelectTab(int index)
		{
			Transform t = group.transform;
			if (index < t.childCount)
			{
				Toggle toggle = t.GetChild(index).GetComponent<Toggle>();
				// Turning the toggle on fires onValueChanged if the value changed, which shows the
				// matching image.
				toggle.isOn = true;
			}
		}

		private void OnSelectTab(int index, bool isOn)
		{
			imgs[index].gameObject.SetActive(isOn);
		}

		public void CallFish(string str)
		{
		}

		public void CallFish2(string str)
		{
		}
	}
}
