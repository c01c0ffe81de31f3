/*
 * Lottery progress panel. It shows the jackpot pool and how many boss catches count toward a draw,
 * and slides in or out through animator states. Init refreshes the pool text, rolling it up when
 * the pool has grown past the stored value. It also switches between a progress bar and a ready
 * text. Boss catches by the local seat add to the fish count and the pool. Bankruptcy with enough
 * fish shows the panel without auto-hide, and the local player's lottery result resets both
 * counters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Fish
{
	public class GameUILottery : MonoBehaviour
	{
		public Animator animator;
		public GameObject group_fish;
		public Slider sliderFish;
		public Text fishNum;
		public Text poolChip;
		public Text textLottery;
		public GameObject particle;

		public bool isShow;
		public bool isPlaying;
		public int lastFishId;
		/// <summary>
		/// Pool value before the latest local boss catch, used as the starting point of the
		/// roll-up.
		/// </summary>
		public long curJackPot;

		private AnimatorStateInfo animatorStateInfo;

		void Start()
		{
			// A bankrupt player who already has enough fish gets the panel shown and kept open;
			// otherwise the panel only refreshes.
			if (Benefit.isBankrupt && Lottery.inst.lotteryFishNum >= Lottery.lotteryNeedFish)
			{
				Init(true, false);
			}
			else
			{
				Init(false, true);
			}
			
			EventCenter.Listen("catch_success", OnEventCatchSuccess);
			EventCenter.Listen("catch_boss", OnEventCatchSuccess);
			EventCenter.Listen("lottery_result", OnEvtLotteryResult);
			EventCenter.Listen("bankrupt", OnEvtBankrupt);
		}

		void OnEnable()
		{
			Init(false, true);
		}

		void Init(bool isShowPanel, bool autoHide = true)
		{
			if (curJackPot < Lottery.inst.lotteryPool) 
			{
				RollNumber(0.1f, poolChip, curJackPot, Lottery.inst.lotteryPool, 10);
			}
			else
			{
				poolChip.text = Utils.MoneyFormat(Lottery.inst.lotteryPool);
			}
			if (Lottery.inst.lotteryFishNum < Lottery.lotteryNeedFish)
			{
				textLottery.gameObject.SetActive(false);
				group_fish.gameObject.SetActive(true);
				// Multiplied by 1f for float division, so 3 of 5 fish gives 0.6.
				sliderFish.value = Lottery.inst.lotteryFishNum * 1f / Lottery.lotteryNeedFish;
				fishNum.text = Lottery.inst.lotteryFishNum + "/" + Lottery.lotteryNeedFish;
				particle.SetActive(false);
			}
			else
			{
				group_fish.gameObject.SetActive(false);
				textLottery.gameObject.SetActive(true);
				particle.SetActive(true);
			}

			if (isShowPanel)
			{
				ShowPanel(autoHide);
			}	
		}

		void OnDestroy()
		{
			EventCenter.Ignore("catch_success", OnEventCatchSuccess);
			EventCenter.Ignore("catch_boss", OnEventCatchSuccess);
			EventCenter.Ignore("lottery_result", OnEvtLotteryResult);
			EventCenter.Ignore("bankrupt", OnEvtBankrupt);
		}

		private void OnEvtBankrupt(params object[] arr)
		{
			int seatId = (int)arr[0];
			// Only bankruptcy of the local seat, with enough fish collected, shows the panel, and
			// it stays open.
			if (seatId == Game.seatId && Lottery.inst.lotteryFishNum >= Lottery.lotteryNeedFish)
			{
				Init(true, false);
			}
		}

		private void OnEvtLotteryResult(params object[] arr)
		{
			int userId = (int)arr[2];
			if (userId == Me.userId)
			{
				Lottery.inst.lotteryPool = 0;
				Lottery.inst.lotteryFishNum = 0;

				poolChip.text = "0";

				Init(false, true);
			}
		}

		private void OnEventCatchSuccess(params object[] arr)
		{
			int catchType = (int)arr[0];
			int seatId = (int)arr[1];
			int fishId = (int)arr[3];
			if (catchType != 3) return; //只有捕获BOSS才算参加彩金

			// catch_success and catch_boss share this handler. A fish id equal to the previous one
			// is ignored, so one catch counts once.
			if (lastFishId == fishId)
			{
				return;
			}
			lastFishId = fishId;
			List<MsgCommonItem> items = (List<MsgCommonItem>)arr[4];

			if (seatId == Game.seatId)
			{
				FishView boss = GameView.inst.GetFishByFishId(fishId);
				if (boss == null)
				{
					return;
				}
				PlayerInfo player = Game.players.Get(seatId);
				int bossCoin = 0;
				int priceCoin = 0;
				int bossType = Config.GetFish(boss.fishResId).fishType;
				
				// Only fish types 3 and 5 count. Laser items become coins at fixed rates and are
				// added to the gold item count.
				if (bossType == 3 || bossType == 5) 
				{
					for (int i = 0, imax = items.Count; i < imax; i++) 
					{
						var item = items[i];
						if (item.itemId >= ItemID.LASER1 && item.itemId <= ItemID.LASER4) 
						{
							switch (item.itemId)
							{
								case ItemID.LASER1: bossCoin += 1500000 * item.itemCount; break;
								case ItemID.LASER2: bossCoin += 2500000 * item.itemCount; break;
								case ItemID.LASER3: bossCoin += 5000000 * item.itemCount; break;
								case ItemID.LASER4: bossCoin += 10000000 * item.itemCount; break;
							}
						}
						if (item.itemId == ItemID.GOLD) 
						{
							// This assignment replaces the value, so if several gold entries
							// exist, the last one is used.
							priceCoin = item.itemCount;
						}
					}
					priceCoin += bossCoin;
					Lottery.inst.lotteryFishNum++;
					curJackPot = Lottery.inst.lotteryPool;
					// A ninth of the reward goes into the pool, with integer division. For
					// example, 1,800,000 gold plus one LASER1 gives 3,300,000 / 9 = 366,666.
					Lottery.inst.lotteryPool += priceCoin / 9;

					if (Benefit.isBankrupt && Lottery.inst.lotteryFishNum >= Lottery.lotteryNeedFish)
					{
						Init(true, false);
					}
					else 
					{
						Init(true);
					}
				}

			}
		}

		private void ShowPanel(bool isAutoHide=true)
		{
			animator.Play("game_ui_lottery_show");
			isShow = true;
			// Any pending hide is cancelled, so that the 3-second timer restarts from the newest
			// show and a panel shown to stay is not hidden.
			CancelInvoke("DelayForHide");
			// Only an auto-hiding show schedules the hide, 3 seconds later.
			if (isAutoHide)
			{
				Invoke("DelayForHide", 3f);
			}
		}

		private void DelayForHide()
		{
			isShow = false;
			animator.Play("game_ui_lottery_hide");

		}


		public void OnBtnLottery()
		{
			GameObject view = GameObject.FindGameObjectWithTag("View");
			Asset.LoadPrefab(view.transform, "ui_lottery", "lottery_window");
		}

		public void OnBtnShowLottery()
		{
			// Hides straight away without DelayForHide; otherwise shows with the 3-second
			// auto-hide.
			if (isShow)
			{
				isShow = false;
				animator.Play("game_ui_lottery_hide");
			}
			else
			{
				ShowPanel();
			}
		}


		/// <summary>
		/// Builds a list of times values that ends exactly at dest, then shows one every 1/15
		/// second after the delay. From 0 to 1005 in 10 steps, the step is 100, the values run 100
		/// to 900, and the last jump to 1005 absorbs the remainder.
		/// </summary>
		private void RollNumber(float delay, Text fnt, long from, long dest, uint times)
		{
			long step = (dest - from) / times;
			List<long> values = new List<long>();
			for (var i = 0; i < times - 1; i++)
			{
				from += step;
				values.Add(from);
			}
			values.Add(dest);

			int index = 0;
			fnt.gameObject.RunAction(GAction.Sequence(
				GAction.DelayTime(delay),
				GAction.Repeat(GAction.Sequence(
					GAction.DelayTime(0.06666667f), GAction.CallFunc(() => {
					// index advances once per repeat, matching the number of values built above.
					fnt.text = Utils.MoneyFormat(values[index++]);
				})), times)
			));
		}
	}
}
