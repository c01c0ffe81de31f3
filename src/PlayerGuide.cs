/*
 * Shows newcomer guidance effects under a root object created at Start: a marker at the player's
 * own battery and, in rooms below 280020000, a fire prompt. Any touch clears the effects through a
 * non-swallowing touch listener; outside those rooms the first touch also tears the whole guide
 * down. In those rooms an idle timer, reset by the player's own shots, brings the fire prompt back
 * after 30 seconds.
 */
using UnityEngine;

namespace Fish
{
	public class PlayerGuide : MonoBehaviour
	{
		/// <summary>
		/// 触摸监听
		/// </summary>
		TouchListener listener;

		/// <summary>
		/// 总节点
		/// <summary>
		GameObject root;
		/// <summary>
		/// 标志
		/// <summary>
		GameObject titleGo;
		/// <summary>
		/// 点击
		/// <summary>
		GameObject clickGo;
		/// <summary>
		/// 位置指引
		/// <summary>
		GameObject positionGo;
		/// <summary>
		/// 是否新手
		/// 房间id是不是小于二级场
		/// </summary>
		bool lowLevel;

		/// <summary>
		/// 提示间隔(秒)
		/// </summary>
		float repeatTime = 30f;

		/// <summary>
		/// 倒计时计时器
		/// </summary>
		float timer;

		/// <summary>
		/// Never read.
		/// </summary>
		bool isFirstFire = true;

		void OnEnable()
		{
			EventCenter.Listen("player_fire", OnEventPlayerFire);
		}

		void OnDisable()
		{
            EventCenter.Ignore("player_fire", OnEventPlayerFire);
		}

		void OnDestroy()
		{
            // Without this the touch engine would keep the listener, and its handler, after the
            // component is gone.
            TouchEngine.Remove(listener);
		}

		// 玩家开炮
        void OnEventPlayerFire(params object[] arr)
        {
			// The sender id arrives boxed as a long; shots from other seats don't reset the timer.
			if ((long)arr[0] != Me.userId)
			{
				return;
			}
			// 重新计时
			timer = 0;
        }

		// Use this for initialization
		void Start ()
		{
			Init();	
		}

		/// <summary>
		/// 初始化
		/// </summary>
		void Init()
		{
			root = new GameObject("player_guide_root");
			root.transform.SetParent(transform);
			root.transform.localScale = Vector3.one;
			root.transform.localPosition = Vector3.one;

            InitTouchListener();
            PositionGuide();

            // lowLevel must be set here, before the FireGuide decision below and before Update
            // relies on it.
            if (Game.roomId < 280020000)
			{
				lowLevel = true;
			}

            if (lowLevel)
            {
                FireGuide();
            }

		}

		/// <summary>
		/// Each call registers a new listener in place of the one in the field.
		/// </summary>
		void InitTouchListener()
		{
            TouchEngine.Remove(listener);
            listener = new TouchListener();
            listener.swallow = false;
            listener.onTouchBegin += OnTouchBegin;
            TouchEngine.Add(listener);
        }

		/// <summary>
		/// 触摸事件
		/// </summary>
        bool OnTouchBegin(Vector2 ptUI)
        {
            // Unity's bool check is false for destroyed objects, so touches after the effects are
            // cleared skip these branches.
            if (titleGo)
            {
                Destroy(titleGo);
            }

            if (clickGo)
            {
                Destroy(clickGo);
				// Sent only when the click effect existed, pairing with the open event from
				// FireGuide.
				EventCenter.Trigger("EVT_FIRE_TIPS_CLOSE");
            }

            if (positionGo)
            {
                Destroy(positionGo);
            }

            // 非新手 销毁自己
            if (!lowLevel)
            {
                TouchEngine.Remove(listener);
                Destroy(root);
                Destroy(this);
            }
            return false;
        }

		/// <summary>
		/// 开炮指引
		/// </summary>
		void FireGuide()
		{
			if (titleGo == null)
			{
				titleGo = Asset.LoadPrefab(root.transform, "effect", "ui_yindao_kaipao_tishi");
			}

			// If either prefab fails to load, the method stops before positioning it and before
			// the open event.
			if (titleGo == null)
			{
				return;
			}

			titleGo.transform.localPosition = new Vector2(0, 100);

			if (clickGo == null)
			{
				clickGo = Asset.LoadPrefab(root.transform, "effect", "ui_yindao_click");
			}

			if (clickGo == null)
			{
				return;
			}

			clickGo.transform.localPosition = new Vector2(0, -35);
            EventCenter.Trigger("EVT_FIRE_TIPS_OPEN");
		}

		/// <summary>
		/// 位置指引
		/// </summary>
		void PositionGuide()
		{
			positionGo = Asset.LoadPrefab(root.transform, "effect", "ui_yindao_position");

			if (positionGo == null)
			{
				return;
			}

			// The seat is converted to a screen-relative seat before the battery position is
			// looked up.
			Vector2 pos = Position.GetBatteryPositionUI(Position.GetRelativeSeat(Game.seatId));

			positionGo.transform.localPosition = pos;
		}	

        void Update()
        {
            if (!lowLevel)
            {
                return;
            }

            timer += Time.deltaTime;
			// Example: with no own shots, timer passes 30 after about 30 seconds; the prompt is
			// reloaded, the timer restarts and a fresh listener replaces the old one.
			if (timer > repeatTime) {
                FireGuide();
                timer = 0;
                InitTouchListener();
            }
        }
	}
}
