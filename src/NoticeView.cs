namespace Fish
{
    /// <summary>
    /// The notice window (ui_lobby/notice), opened from the lobby's menu and among its pop-ups:
    /// its close button closes it and lets the lobby's next pop-up follow.
    /// </summary>
    public class NoticeView : WindowBase
    {
        public void OnBtnClose()
        {
            CloseWindow();
            LobbyPopNotice.inst.ShowNotice();
        }
    }
}
