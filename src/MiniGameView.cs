using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The mini game view of a game room: SceneGame adds it to the view root once the table is
    /// known. A card game started at the player's seat opens its panel (ui_game_ui/mini_game) with
    /// the card it started with; a card picked (cards/card1 to card3) asks for a draw at that
    /// place and the spin button for a spin. Each draw shows its win on its card and the total so
    /// far; the end shows the total, flies it to the seat and takes the panel away.
    /// </summary>
    public class MiniGameView : MonoBehaviour
    {
        private const int CARDS = 3;

        private GameObject panel;

        private void OnEnable()
        {
            EventCenter.Listen("start_mini_game", OnEvtStart);
            EventCenter.Listen("mini_game_draw", OnEvtDraw);
            EventCenter.Listen("mini_game_end", OnEvtEnd);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("start_mini_game", OnEvtStart);
            EventCenter.Ignore("mini_game_draw", OnEvtDraw);
            EventCenter.Ignore("mini_game_end", OnEvtEnd);
        }

        private void OnEvtStart(params object[] arr)
        {
            if ((int)arr[0] != Game.seatId)
            {
                return;
            }
            if (panel != null)
            {
                Destroy(panel);
            }
            panel = Asset.LoadPrefab(transform, "ui_game_ui", "mini_game");
            panel.transform.Find("card").GetComponent<Text>().text = arr[1].ToString();
            for (int loc = 1; loc <= CARDS; loc++)
            {
                int picked = loc;
                panel.transform.Find("cards/card" + loc).GetComponent<Button>().onClick.AddListener(() => Draw(picked));
            }
            panel.transform.Find("btn_spin").GetComponent<Button>().onClick.AddListener(Spin);
        }

        private void Draw(int loc)
        {
            NetSender.SendTableMsg("miniGame", "draw", "loc", loc);
        }

        private void Spin()
        {
            NetSender.SendTableMsg("miniGame", "spin");
        }

        private void OnEvtDraw(params object[] arr)
        {
            if (panel == null)
            {
                return;
            }
            Transform win = panel.transform.Find("cards/card" + (int)arr[2] + "/win");
            win.gameObject.SetActive(true);
            win.GetComponent<Text>().text = Utils.GetGainNumberString((int)arr[3]);
            panel.transform.Find("total").GetComponent<Text>().text = Utils.GetGainNumberString((int)arr[4]);
        }

        private void OnEvtEnd(params object[] arr)
        {
            if ((int)arr[1] != Game.seatId || panel == null)
            {
                return;
            }
            int totalWin = (int)arr[0];
            Transform end = panel.transform.Find("end");
            end.gameObject.SetActive(true);
            end.GetComponent<Text>().text = Utils.GetGainNumberString(totalWin);
            GameEffect.inst.GoldPie(Game.seatId, Vector2.zero, totalWin, true, false);
            // The last draw's detail comes after the end: the panel stays a moment for it.
            panel.RunAction(GAction.Sequence(GAction.DelayTime(3f), GAction.RemoveSelf()));
        }
    }
}
