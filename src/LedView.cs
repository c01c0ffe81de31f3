/*
 * Queues marquee messages from "red_led" events and plays them one at a time. The led prefab is
 * loaded on first use, and a new message starts only while the banner is hidden. When a scroll
 * finishes, its callback hides the banner and calls Show again for the next queued message.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Fish
{
	public class LedView : MonoBehaviour
	{
		private Queue<string> messages = new Queue<string>();

		private GameObject led;
		private TextMeshProUGUI label;

		private void OnEnable()
		{
			EventCenter.Listen("red_led", OnEventLed);
		}

		private void OnDisable()
		{
			EventCenter.Ignore("red_led", OnEventLed);
		}

		/*UI跑马灯消息*/
		private void OnEventLed(params object[] arr)
		{
			string message = (string)arr[0];
			messages.Enqueue(message);
			Show();
		}

		/*处理跑马灯消息队列中的下一条消息*/
		private void Show()
		{
			if (led == null)
			{
				Load();
			}
			if (led.gameObject.activeSelf)
			{
				//正在播放消息，直接返回
				return;
			}
			if (messages.Count > 0)
			{
				//激活跑马灯...
				led.gameObject.SetActive(true);
				label.text = messages.Dequeue();
				// The duration is one hundredth of the width plus 560; a 440-wide label scrolls
				// from x 290 to x -730 in 10 s.
				float duration = (label.preferredWidth + 560) * 0.01f;
				Vector3 pos1 = new Vector2(290f, 0);
				Vector3 pos2 = new Vector2(-label.preferredWidth - 280 - 10, 0);
				label.transform.localPosition = pos1;
				label.gameObject.RunAction(GAction.Sequence(
					GAction.MoveTo(duration, pos2),
					GAction.CallFunc(() =>
					{
						//隐藏跑马灯
						led.gameObject.SetActive(false);
						//检查消息队列，继续播放
						Show();
					})
				));
			}
		}

		/*加载跑马灯的预设*/
		private void Load()
		{
			GameObject go = Asset.LoadPrefab(transform, "ui_base", "led");
			led = go.transform.Find("bg").gameObject;
			label = led.transform.Find("mask/label").GetComponent<TextMeshProUGUI>();
		}
	}
}
