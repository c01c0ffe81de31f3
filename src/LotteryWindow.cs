using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The jackpot draw window of a game room. It draws at the highest grade (1, 2, ... of the
    /// lottery table) whose threshold the pool reaches, laying out that grade's six prizes on the
    /// cards card0 to card5. Picking a card (evt_lottery_card_btn) asks the server for the draw;
    /// the local player's result (lottery_result) registers the prize as a property change, whose
    /// id is evtId, and turns the picked card, which lands the prize (fires evtId) and flies to
    /// the seat; the window then goes. _nameDic names the prizes by item id, for the cards.
    /// </summary>
    public class LotteryWindow : MonoBehaviour
    {
        private const int CardCount = 6;

        /// <summary>A prize's name by its item id (as text), for every grade of the lottery table.</summary>
        public static Dictionary<string, string> _nameDic = new Dictionary<string, string>();
        /// <summary>The property event of the last prize drawn, fired when its card lands.</summary>
        public static int evtId;

        public Text poolChip;

        private readonly List<LotteryCard> cards = new List<LotteryCard>();
        private int grade;
        private int pickedCard = -1;

        private void Start()
        {
            for (int id = 1; Config.GetLottery(id) != null; id++)
            {
                for (int i = 1; i <= CardCount; i++)
                {
                    int prize = Config.GetLotteryPrize(id, "prize" + i);
                    Config.Item item = Config.GetItem(prize);
                    if (item != null)
                    {
                        _nameDic[prize.ToString()] = item.itemName;
                    }
                }
                if (Lottery.inst.lotteryPool >= Config.GetLotteryThreshold(id))
                {
                    grade = id;
                }
            }
            poolChip.text = Utils.MoneyFormat(Lottery.inst.lotteryPool);
            for (int i = 0; i < CardCount; i++)
            {
                LotteryCard card = transform.Find("card" + i).GetComponent<LotteryCard>();
                card.cardIndex = i;
                card.isTouch = grade == 0;
                if (grade > 0)
                {
                    card.SetCardButtonInfo(grade, "prize" + (i + 1));
                }
                cards.Add(card);
            }
        }

        private void OnEnable()
        {
            EventCenter.Listen("evt_lottery_card_btn", OnEvtCardBtn);
            EventCenter.Listen("lottery_result", OnEvtLotteryResult);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("evt_lottery_card_btn", OnEvtCardBtn);
            EventCenter.Ignore("lottery_result", OnEvtLotteryResult);
        }

        public void OnBtnClose()
        {
            Destroy(gameObject);
        }

        private void OnEvtCardBtn(params object[] arr)
        {
            // One pick per draw: the other cards stop answering.
            pickedCard = (int)arr[0];
            foreach (LotteryCard card in cards)
            {
                card.isTouch = true;
            }
            NetSender.SendTableMsg("lottery", "task", "level", grade);
        }

        private void OnEvtLotteryResult(params object[] arr)
        {
            if (pickedCard < 0)
            {
                return;
            }
            MsgLotteryTask.Reward reward = (MsgLotteryTask.Reward)arr[1];
            string prize = "prize" + reward.prize;
            // Lands after 10 s even if the card never does.
            int count = Config.GetLotteryPrizeNum(reward.level, prize);
            evtId = HandlerPlayerProperty.inst.RegisterPropertyEvent(10, count, Config.GetLotteryPrize(reward.level, prize));
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].ShowCardFlip(i == pickedCard);
            }
            LotteryCard picked = cards[pickedCard];
            // The card leaves the window for the view, so it can finish its flight after the
            // window has gone.
            picked.transform.SetParent(transform.parent, true);
            picked.SetCardData(reward.level, prize);
            Destroy(gameObject, 1f);
        }
    }
}
