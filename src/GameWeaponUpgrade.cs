/*
 * Weapon-upgrade widget for the local player. It shows diamonds against the current weapon's
 * unlock cost, the next weapon's multiple and the unlock award. It pops out whenever diamonds
 * change and hides after 3 seconds, unless the cost is covered; then it stays out with the award
 * and guide visuals. Clicking the panel when the cost is covered asks the server to upgrade. The
 * weapon_upgrade event then loads the next unlock config, plays level-up and coin effects, and
 * opens a room-unlock popup at certain weapons. Reaching weapon 2136 removes the widget.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fish
{
	public class GameWeaponUpgrade : MonoBehaviour
	{
		public Animator animator;
		public Text textDiamond;
		public Text textMulpitle;
		public Text textGold;
		public Slider slider;
		public GameObject effectGo;
		public GameObject diamonGo;
		public GameObject goldGo;
		public GameObject guideGo;

		private long diamondNum;
		private Config.WeaponUnlock config;

		private bool isShow;
		private float timer;

		void OnEnable()
		{
			EventCenter.Listen("diamond_info_change", OnEventDiamondChanged);
			EventCenter.Listen("weapon_upgrade", OnEventWeaponUpgrade);
			
			Init();
		}

		void OnDisable()
		{
			EventCenter.Ignore("diamond_info_change", OnEventDiamondChanged);
			EventCenter.Ignore("weapon_upgrade", OnEventWeaponUpgrade);
		}

		//============Init============
		private void Init()
		{
			// At weapon 2136 or above, the widget destroys itself before reading any config.
			if (Me.weaponId >= 2136)
			{
				Destroy(gameObject);
				return;
			}

			config = Config.GetWeaponUnlock(Me.weaponId);
			diamondNum = HandlerPlayerProperty.inst.diamond;
			textDiamond.text = diamondNum + "/" + config.unlockCost;
			textMulpitle.text = Config.GetWeapon(config.nextWeaponId).multiple.ToString();
			// Float division: 40 of 100 diamonds gives 0.4.
			slider.value = (float)diamondNum / (float)config.unlockCost;
			textGold.text = Utils.GetGainNumberString(config.unlockAward);

			if (config.unlockCost <= diamondNum)
			{
				PanelAppear();
				goldGo.SetActive(true);
				diamonGo.SetActive(false);
				effectGo.SetActive(true);
				guideGo.SetActive(true);
			}
			else
			{
				diamonGo.SetActive(true);
				goldGo.SetActive(false);
				effectGo.SetActive(false);
				guideGo.SetActive(false);
			}
		}

		private void OnEventDiamondChanged(params object[] arr)
		{
			// The first payload entry is a boxed long user id, and events for other users are
			// ignored.
			if ((int)((long)arr[0]) != Me.userId) return;

			long newDiamond = (long)arr[1];
			if (diamondNum == newDiamond)
			{
				return;
			}
			else
			{
				// The shown count is reread from HandlerPlayerProperty rather than taken from the
				// payload value.
				diamondNum = HandlerPlayerProperty.inst.diamond;
				textDiamond.text = diamondNum + "/" + config.unlockCost;
				slider.value = (float)diamondNum / (float)config.unlockCost;
				textGold.text = Utils.GetGainNumberString(config.unlockAward);
				if (!isShow) PanelAppear();
				// Resetting timer gives the popped-out panel a fresh 3 seconds before auto-hide.
				timer = 0;

				if (config.unlockCost <= diamondNum)
				{
					goldGo.SetActive(true);
					diamonGo.SetActive(false);
					effectGo.SetActive(true);
					guideGo.SetActive(true);
				}
				else
				{
					diamonGo.SetActive(true);
					goldGo.SetActive(false);
					effectGo.SetActive(false);
					guideGo.SetActive(false);
				}
			}
		}

		private void OnEventWeaponUpgrade(params object[] arr)
		{
			int seatId = (int)arr[0];
			if (seatId != Game.seatId) return;

			int weaponId = (int)arr[1];
			if (weaponId == 2136) {
				Destroy(gameObject);
				return;
			}

			// Read before config is replaced, so the effect receives the previous unlock's award.
			int oldGain = config.unlockAward;
			config = Config.GetWeaponUnlock(weaponId);
			// diamondNum is kept, so only the cost, multiple, award and fill change to the new
			// weapon's values.
			textDiamond.text = diamondNum + "/" + config.unlockCost;
			textMulpitle.text = Config.GetWeapon(config.nextWeaponId).multiple.ToString();
			slider.value = (float)diamondNum / (float)config.unlockCost;
			textGold.text = Utils.GetGainNumberString(config.unlockAward);

			WeaponUpgradeEffect(oldGain);
			// Weapons 2114, 2127 and 2134 also open the room-unlock popup, set up with the weapon
			// id.
			switch (weaponId)
			{
				case 2114:
				case 2127:
				case 2134:
				//弹出弹窗
				{ Popup.Show("ui_game_ui", "unlock_fishroom").GetComponent<UnlockFishRoomBox>().Init(weaponId); }
				break;
			}
		}

		private void GotoNextRoom()
		{
			// Sets the room to enter and asks RoomList to quick-start before leaving the current
			// game.
			Logic.enterRoomId = 28002;
			RoomList.inst.autoQuickStart = true;
			NetSender.LeaveGame();
		}

		private void WeaponUpgradeEffect(int gain)
		{
			//飘金币
			GameObject effectRoot = GameObject.FindGameObjectWithTag("EffectRoot");
			var levelUpEffect = Asset.LoadPrefab(effectRoot.transform, "effect", "ui_level_up");
			if (levelUpEffect == null)
			{
				return;
			}
			// Effects are placed 50 units above the local player's seat on the UI.
			Vector2 pos = Position.GetSeatPositionUI(Position.GetRelativeSeat(Game.seatId));
			pos.y += 50;
			levelUpEffect.transform.localPosition = pos;
			Destroy(levelUpEffect, 3f);

			// coin
			gameObject.RunAction(GAction.Sequence(
				GAction.DelayTime(0.8f),
				GAction.CallFunc(() =>
				{
					GameObject go = Asset.LoadPrefab(effectRoot.transform, "effect", "e_jinbi_03");
					if (go == null)
					{
						return;
					}
					go.transform.localPosition = pos + new Vector2(0, 0);
					Audio.PlayEffect("effect_goldfountain");
					Destroy(go, 3.5f);
					// config is read when this step runs, 0.8 seconds later, so the newest config
					// decides.
					if (config.weaponId == 2136)
					{
						Destroy(this.gameObject, 3.5f);
					}
				})
			));
			if (config.unlockCost <= diamondNum)
			{
				goldGo.SetActive(true);
				diamonGo.SetActive(false);

			}
			else
			{
				diamonGo.SetActive(true);
				goldGo.SetActive(false);
				effectGo.SetActive(false);
				guideGo.SetActive(false);
			}
			Audio.PlayEffect("weapon_upgrade");
		}

		public void OnClickWeapon()
		{
			// When the cost is covered, clicking the weapon does nothing and the panel stays as it
			// is.
			if (diamondNum >= config.unlockCost)
			{
				return;
			}
			if (!isShow)
			{ 
				PanelAppear();
			}
			else
			{
				PanelDisappear();
			}
			timer = 0;
		}

		public void OnClickPanel()
		{
			if (diamondNum >= config.unlockCost)
			{
				NetSender.WeaponUpgrade();
			}
		}

		private void PanelAppear()
		{
			animator.SetBool("isShow", true);
			// The effect is only turned on here, never off; the other visuals are set by the
			// callers.
			if (config.unlockCost <= diamondNum)
			{
				effectGo.SetActive(true);
			}
			isShow = true;
		}

		private void PanelDisappear()
		{
			animator.SetBool("isShow", false);
			isShow = false;
		}

		void Update()
		{
			if (isShow)
			{
				timer += Time.deltaTime;
				if (timer > 3f)
				{
					// Auto-hide is skipped while the cost is covered, and timer keeps growing
					// until the panel hides.
					if (config.unlockCost <= diamondNum)
					{
						return;
					}
					isShow = false;
					PanelDisappear();
					timer = 0f;
				}
			}
		}
	}
}
