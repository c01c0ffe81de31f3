using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The bankruptcy relief view of a game room (countdown and claim): SceneGame adds it to the
    /// view root once the table is known. A countdown opens its panel (ui_game_ui/benefit) with
    /// the seconds to the next grant and the grants left today; once it is over the claim button
    /// shows and asks for the grant, whose gold shows and flies to the seat; the grants used up
    /// show so; gold again (benefit_end) takes the panel away.
    /// </summary>
    public class BenefitView : MonoBehaviour
    {
        private GameObject panel;
        private Text countdown;

        private void OnEnable()
        {
            EventCenter.Listen("benefit_countdown", OnEvtCountDown);
            EventCenter.Listen("benefit_times_left", OnEvtTimesLeft);
            EventCenter.Listen("benefit_get", OnEvtGet);
            EventCenter.Listen("benefit_useup", OnEvtUseUp);
            EventCenter.Listen("benefit_end", OnEvtEnd);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("benefit_countdown", OnEvtCountDown);
            EventCenter.Ignore("benefit_times_left", OnEvtTimesLeft);
            EventCenter.Ignore("benefit_get", OnEvtGet);
            EventCenter.Ignore("benefit_useup", OnEvtUseUp);
            EventCenter.Ignore("benefit_end", OnEvtEnd);
        }

        private GameObject Panel()
        {
            if (panel == null)
            {
                panel = Asset.LoadPrefab(transform, "ui_game_ui", "benefit");
                countdown = panel.transform.Find("countdown").GetComponent<Text>();
                panel.transform.Find("btn_get").GetComponent<Button>().onClick.AddListener(OnBtnGet);
            }
            return panel;
        }

        private void Part(string name, bool shown)
        {
            Panel().transform.Find(name).gameObject.SetActive(shown);
        }

        private void Update()
        {
            if (countdown != null && countdown.gameObject.activeSelf)
            {
                int seconds = Benefit.inst.CountDown;
                countdown.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
                Part("btn_get", seconds == 0);
            }
        }

        private void OnEvtCountDown(params object[] arr)
        {
            Part("countdown", true);
            Part("gold", false);
            Part("useup", false);
            Update();
        }

        private void OnEvtTimesLeft(params object[] arr)
        {
            Panel().transform.Find("times").GetComponent<Text>().text = arr[0].ToString();
        }

        private void OnBtnGet()
        {
            Part("countdown", false);
            Part("btn_get", false);
            NetSender.SendFishMsg("fish_benefits", "get");
        }

        private void OnEvtGet(params object[] arr)
        {
            int chip = (int)arr[0];
            Part("countdown", false);
            Part("btn_get", false);
            Part("gold", true);
            panel.transform.Find("gold").GetComponent<Text>().text = "+" + Utils.GetGainNumberString(chip);
            GameEffect.inst.GoldPie(Game.seatId, Vector2.zero, chip, true, false);
        }

        private void OnEvtUseUp(params object[] arr)
        {
            Part("countdown", false);
            Part("btn_get", false);
            Part("useup", true);
        }

        private void OnEvtEnd(params object[] arr)
        {
            if (panel != null)
            {
                Destroy(panel);
                panel = null;
                countdown = null;
            }
        }
    }
}
