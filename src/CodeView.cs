using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The redeem code window: OK sends the code typed (user fishExCode); Handler shows what it
    /// gives, or that it is wrong or used already.
    /// </summary>
    public class CodeView : WindowBase
    {
        public InputField inputCode;

        public void OnBtnOK()
        {
            NetSender.SendHallMsg("user", "fishExCode", "code", inputCode.text.Trim());
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }
    }
}
