namespace Fish
{
    /// <summary>
    /// Real-name and phone state of the account: whether it is certified, whether a phone
    /// number must be bound, the login limit code of the last identity check (30003 not
    /// certified, 30004 and 30005 play limit reached), and whether the lobby shows the
    /// certification popup first.
    /// </summary>
    public class Certificate
    {
        public static readonly Certificate inst = new Certificate();

        public bool isCertification;
        public bool isNeedBindNumber;
        public bool isShowLobbyFirst;
        public int loginLimitCode;

        /// <summary>The hall's game data (game 9999) carries the account's state.</summary>
        public void SetGameData(MsgGameData msg)
        {
            if (msg.gameId == 9999 && msg.gdata != null)
            {
                isCertification = msg.gdata.isCertification;
                isNeedBindNumber = msg.gdata.isNeedBindNumber;
            }
        }

        /// <summary>The SDK's identity check at login (the play time left is not kept: nothing reads it).</summary>
        public void SetLoginCertificationData(int remainingTime, bool verified, int loginLimitedCode)
        {
            isCertification = verified;
            loginLimitCode = loginLimitedCode;
        }
    }
}
