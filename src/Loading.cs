/*
 * Syncs resource groups through Res.SyncGroups and mirrors the progress on two sliders, two
 * particles and text. Sync starts the download and shows the total size, and OnProgress moves the
 * bars. OnFinish either fills the bars and calls the stored callback, or waits half a second and
 * retries the same groups after each failure. The destroyed flag keeps late callbacks from
 * touching the UI once the object is gone. A random tip is shown at start and replaced every 5
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Fish
{
	public class Loading : MonoBehaviour
	{
		public GameObject bg1;
		public GameObject bg2;
		public Slider slider1;
		public Slider slider2;
		public TextMeshProUGUI tips1;
		public TextMeshProUGUI tips2;
		public TextMeshProUGUI detail;
		public TextMeshProUGUI percent;
		public RectTransform particle;
		public RectTransform particle2;

		private float sliderWidth = 0;
		private bool destroyed;
		private string[] _groupNames;
		private Action _OnSync;
		private int totalSize;

		public static string tips = null;

		private string[] tipsText = new string[]
		{
			"10000倍炮可开启锻造功能~",
			"商城里的免费礼包，每天都能领取",
			"升级炮台可解锁道具奖励",
			"VIP可享有专属炮台",
			"金币破产不要慌，开运福利来帮忙",
			"鸿运金每天可领取4次",
			"10000倍炮捕获黄金鱼，可以掉落锻造水晶"
		};

		private void Start()
		{
			destroyed = false;
			var slider1RectTransform = slider1.GetComponent<RectTransform>();
			sliderWidth = slider1RectTransform.rect.width;
			detail.text = "";
			percent.text = "";
			tips1.text = "正在加载资源";

			// Random.Range with int bounds excludes the upper bound, so any of the seven tips can
			// be picked.
			tips = tipsText[UnityEngine.Random.Range(0, tipsText.Length)];
			tips2.text = tips;
			InvokeRepeating("ChangeTips", 5, 5);
		}

		private void OnDestroy()
		{
			destroyed = true;
		}

		private void ChangeTips()
		{
			tips = tipsText[UnityEngine.Random.Range(0, tipsText.Length)];
			tips2.text = tips;
		}

		public void LoadBg(string currScene, string nextScene)
		{
			// Login with no next scene, boot to login, and login to lobby use bg1; every other
			// transition uses bg2.
			if (currScene.Equals("login") && nextScene == null)
			{
				bg1.SetActive(true);
				bg2.SetActive(false);
			}
			else if ((currScene == "boot" && nextScene == "login") || (currScene == "login" && nextScene == "lobby"))
			{
				bg1.SetActive(true);
				bg2.SetActive(false);
			}
			else
			{
				bg1.SetActive(false);
				bg2.SetActive(true);
			}
		}

		public int Sync(Action OnSync, params string[] groups)
		{
			this._OnSync = OnSync;
			this._groupNames = groups;
			var size = Res.SyncGroups(OnProgress, OnFinish, _groupNames);
			// The byte size is rounded up to whole megabytes: 1 byte shows 1 MB and 1048577 bytes
			// show 2 MB.
			if (size > 0 && !destroyed)
			{
				tips1.text = "正在为您下载更新资源包";
				totalSize = (size + (1024 * 1024 - 1)) / (1024 * 1024);
				percent.text = string.Format("共{0}MB", totalSize);
			}
			else
			{
				tips1.text = "加载完毕，祝您游戏愉快";
				percent.text = "";
			}
			return size;
		}

		private void OnProgress(float percent)
		{
			if (!destroyed)
			{
				slider1.value = percent;
				slider2.value = percent;
				// The particles follow the fill edge; at 0.5 progress on a 400-wide slider they
				// sit at x 200.
				particle.anchoredPosition = new Vector2(sliderWidth * percent, 0);
				particle2.anchoredPosition = new Vector2(sliderWidth * percent, 0);
				this.percent.text = string.Format("共{0}MB 已加载{1}%", totalSize, (int)(percent * 100));
			}
		}

		public void FinishLoading()
		{
			if (!destroyed)
			{
				tips1.text = "加载完毕，祝您游戏愉快";
				slider1.value = 1;
				slider2.value = 1;
				particle.anchoredPosition = new Vector2(sliderWidth, 0);
				particle2.anchoredPosition = new Vector2(sliderWidth, 0);
			}
		}

		private void OnFinish(bool success)
		{
			if (success)
			{
				FinishLoading();
				// The callback fires only on success, after the bars are full.
				this._OnSync?.Invoke();
			}
			else
			{
				Debug.LogWarningFormat("sync failed! groupNames={0}", string.Join(",", _groupNames));
				StartCoroutine(ResyncGroups());
			}
		}

		private IEnumerator ResyncGroups()
		{
			yield return new WaitForSeconds(0.5f);
			// The retry's returned size is ignored, and the labels keep the earlier total.
			Res.SyncGroups(OnProgress, OnFinish, _groupNames);
		}
	}
}
