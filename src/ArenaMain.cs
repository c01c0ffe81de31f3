using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The arena lobby window, opened with the match info (Arena.arenaInfo): today's match from
    /// the competition table (its hours, sign-up deadline, ticket and bullets) and the player's
    /// best score and rank today. Its buttons ask for the rewards, the hall of fame and
    /// yesterday's results, whose answers open their own windows; the enter button goes to the
    /// arena room; the close button closes it.
    /// MatchEnter asks the server to seat the player in the arena match, as the game scene does
    /// on entering an arena room; a refusal comes back as match_enter.
    /// </summary>
    public class ArenaMain : WindowBase
    {
        public Text matchTime;
        public Text signupTime;
        public Text ticket;
        public Text bullets;
        public Text topScore;
        public Text rank;

        public static void MatchEnter()
        {
            NetSender.SendHallMsg("match", "enter");
        }

        private void Start()
        {
            MsgArenaInfo info = Arena.inst.arenaInfo;
            Config.ConfigCompetition match = Config.GetCompetition(info.matchId);
            if (match != null)
            {
                matchTime.text = match.competition_starttime + "--" + match.competition_endtime;
                signupTime.text = match.competition_signuptime;
                ticket.text = match.competition_ticket.ToString();
                bullets.text = match.competition_bullet_number.ToString();
            }
            topScore.text = info.topScore.ToString();
            rank.text = info.rank > 0 ? info.rank.ToString() : "未上榜";
        }

        public void OnBtnReward()
        {
            NetSender.ArenaRewardList();
        }

        public void OnBtnKing()
        {
            NetSender.SendHallMsg("match", "famous");
        }

        public void OnBtnYesterday()
        {
            NetSender.SendHallMsg("match", "info_ystd");
        }

        /// <summary>The arena room is no room of the lobby's list: the game scene enters it as a match.</summary>
        public void OnBtnEnter()
        {
            Logic.enterRoomId = 28010;
            SceneLoading.LoadScene("game", "game");
        }

        public void OnBtnClose()
        {
            CloseWindow();
        }
    }
}
