using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The rename window of the profile: SetIsFree says whether this rename is free (1) or costs
    /// diamonds (0). The OK button asks the server to set the typed name (user setName); the
    /// window closes once the name is changed, and stays up on a refusal, which Handler shows.
    /// The close button closes it.
    /// </summary>
    public class ChangeName : WindowBase
    {
        public InputField inputName;
        public Text textCost;

        public void SetIsFree(int isFree)
        {
            textCost.text = isFree == 1 ? "本次改名免费" : "本次改名需要消耗钻石";
        }

        private void OnEnable()
        {
            EventCenter.Listen("user_chg_name", OnUserChgName);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("user_chg_name", OnUserChgName);
        }

        /// <summary>A name wider than the profile shows (14: a Chinese character counts 2) is refused here.</summary>
        public void OnBtnOK()
        {
            string name = inputName.text.Trim();
            if (Utils.CheckUserNameLengthLimit(name, 14) != name)
            {
                MessageTip.Inst.Show("名字最多7个汉字或14个字母", 2f);
                return;
            }
            NetSender.SendHallMsg("user", "setName", "name", name);
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }

        private void OnUserChgName(params object[] arr)
        {
            if ((int)arr[0] == 0)
            {
                CloseWindow();
            }
        }
    }
}
