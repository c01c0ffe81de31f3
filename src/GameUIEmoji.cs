/*
 * Table emoji picker. A button toggles a panel, and choosing an emoji sends it to the server with
 * a 3-second cooldown. Incoming table_chat events play the emoji animation next to the sender's
 * seat. A touch listener, enabled once the show animation ends, closes the panel on any touch
 * without swallowing it. One emoji instance is kept per seat, so a newer emoji or the player
 * leaving removes the old one.
 */
using UnityEngine;
using DG.Tweening;

namespace Fish
{
    public class GameUIEmoji : MonoBehaviour
    {
        public GameObject button;
        public GameObject panel;
        public GameObject emojiPrefab;

        private GameObject effectRoot;
        /// <summary>
        /// Indexed directly by seat id, so seat ids must be 0 to 4.
        /// </summary>
        private GameObject[] emojiInst = new GameObject[5];

        TouchListener listener;

        const float cdTime = 3f;
        /// <summary>
        /// Starts at cdTime. Update advances it only until it passes cdTime, so it measures time
        /// since the last send.
        /// </summary>
        float timer = cdTime;

        void Start()
        {
            EventCenter.Listen("table_chat", OnEventTableChat);
            EventCenter.Listen("player_leave", OnEventPlayerLeave);

            listener = new TouchListener();
            listener.swallow = false;
            listener.enable = false;
            listener.onTouchBegin += OnTouchBegin;
            TouchEngine.Add(listener);
            effectRoot = GameObject.FindGameObjectWithTag("EffectRoot");
        }

        void OnDestroy()
        {
            EventCenter.Ignore("table_chat", OnEventTableChat);
            EventCenter.Ignore("player_leave", OnEventPlayerLeave);
            TouchEngine.Remove(listener);
        }

        public bool OnTouchBegin(Vector2 ptUI)
        {
            ClosePanel();
			// Returning false with swallow off lets the touch go on to other handlers.
			return false;
		}

		public void OnClick()
		{
			if (panel.activeSelf)
			{
				ClosePanel();
			}
			else
			{
				ShowPanel();
			}
		}

		private void ShowPanel()
		{
			panel.RunAction(GAction.Sequence(
				GAction.ScaleTo(0f, 0f, 0f, 1f),
				GAction.Show(),
				GAction.ScaleTo(0.1f, 1.1f, 1.1f, 1f),
				GAction.ScaleTo(0.05f, 1f, 1f, 1f),
				GAction.CallFunc(()=> 
				{
					// The listener is enabled only after the pop-in finishes, so the opening touch
					// does not close the panel.
					listener.enable = true;
				})
			));
		}

		private void ClosePanel()
		{
			panel.SetActive(false);
		}

		public void SelectEmoji(int id)
		{
			// A send needs more than 3 seconds since the last one; otherwise a tip is shown and
			// the panel stays open.
			if(timer <= cdTime)
			{
				MessageTip2.Inst.Show(Config.Str("string_fayantaipinfanle"), MessageTip2.MessageTypes.skill);
				return;
			}
			NetSender.SendEmoji(id.ToString());
			ClosePanel();
			timer = 0;
		}


		private void OnEventTableChat(params object[] arr)
		{
			var seatId = (int)arr[0];
			// The emoji id arrives as a string and becomes part of the animation state name.
			int id = int.Parse((string)arr[1]);
			PlayChatEmoji(seatId, id);
		}


        private void OnEventPlayerLeave(params object[] arr)
        {
            // Seat id is payload index 1 here, while table_chat carries it at index 0.
            int seatId = (int)arr[1];
            if (emojiInst[seatId] != null)
            {
                Destroy(emojiInst[seatId]);
            }
        }

        private void PlayChatEmoji(int seatId, int id)
        {
            if (effectRoot == null)
            {
                return;
            }
            if (emojiInst[seatId] != null)
            {
                Destroy(emojiInst[seatId]);
            }
            int rSeat = Position.GetRelativeSeat(seatId);
            Vector2 pos = Position.GetSeatPositionUI(rSeat);
            // Relative seats above 2 get the emoji 200 units below their seat position; the others
            // get it 200 units above.
            pos.y += rSeat > 2 ? -200 : 200;

            var animName = "chat_emoji_" + id;
            var go = GameObject.Instantiate(emojiPrefab, effectRoot.transform);

            if (go == null)
            {
                return;
            }
            emojiInst[seatId] = go;

            go.SetActive(true);
            go.transform.localPosition = pos;
            var animator = go.GetComponentInChildren<Animator>();

			animator.Play(animName);
            // The instance removes itself after 5 seconds; its slot then tests as null under
            // Unity's object comparison.
            Destroy(go, 5);
        }

        void Update()
        {
            if (timer > cdTime) return;
            timer += Time.deltaTime;
        }
    }
}
