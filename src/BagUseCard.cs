using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The bag's phone-credit card dialog: shows the card and takes the phone number to top up,
    /// typed twice. OK checks that it is a mobile number and both match, then sends the exchange
    /// (answered by item_fish_exchange, whose result Handler shows) and closes; cancel closes.
    /// </summary>
    public class BagUseCard : WindowBase
    {
        public Text cardName;
        public Image cardIcon;
        public InputField phone;
        public InputField phoneAgain;

        private int _srvItemId;

        public void SetData(int itemId)
        {
            Config.Item itemConfig = Config.GetItem(itemId);
            _srvItemId = itemConfig.serve_id;
            cardName.text = itemConfig.itemName;
            cardIcon.sprite = Asset.LoadSprite("atlas_icon", itemConfig.icon);
        }

        public void OnBtnOK()
        {
            string number = phone.text.Trim();
            if (!Utils.CheckPhoneNumberFormat(number))
            {
                MessageTip.Inst.Show("请输入正确的手机号码", 2f);
                return;
            }
            if (number != phoneAgain.text.Trim())
            {
                MessageTip.Inst.Show("两次输入的手机号码不一致", 2f);
                return;
            }
            NetSender.SendFishMsg("item_fish", "exchange", "itemId", _srvItemId, "phone", number);
            Destroy(gameObject);
        }

        public void OnBtnCancel()
        {
            Destroy(gameObject);
        }
    }
}
