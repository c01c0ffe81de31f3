/*
 * Builds the end-of-match result window. SetData stores the player's overall rank, score, table
 * rank and next start time, fills the player's own row, then creates a cell for every entry of
 * RoomMatch.Inst._rankList. Reward texts are written in layers: SetReward sets them from config by
 * rank, and SetMyChampion then overwrites them with fixed RoomMatchData strings for ranks 1 and 2.
 * SetDeskReward fills the table reward and SetRankTop3 the medal or number, and the reward button
 * sends a reward request and closes the window.
 */
using TMPro;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace Fish
{
    public class RoomMatchEnd : WindowBase
    {
        public GameObject _obj1;
        public GameObject _obj2;
        public Text _fntScore1;
        public Text _fntScore2;
        public Text _tieltFnt;
        public TextMeshProUGUI _fntRankAll;
        public TextMeshProUGUI _rankAllReward;
        public TextMeshProUGUI _fntRankTable;
        public TextMeshProUGUI _rankTableReward;
        public TextMeshProUGUI _fntNextTime;
        public Button _btnReward;
        public Button _btnClose;

        // 自身信息
        public Text _myRankFnt;
        public TextMeshProUGUI _myNameFnt;
        public TextMeshProUGUI _myScoreFnt;
        public TextMeshProUGUI _myRewardFnt;
        public Image myTop3;

        // 排行榜
        public ScrollRect _endList;

        public Text matchName1;

        public Text textBtn;


        // 输入参数
        public int _rank;
        public int _score;
        public int _tableRank;
        public string _nextTime;
        public int _level;

        /// <summary>
        /// Reads RoomMatch.Inst.roomTournamentLevel and, for rank 1, removes an entry from the
        /// shared rank list, so each extra call with rank 1 drops one more entry.
        /// </summary>
        public void SetData(int rank, int score, int tableRank, string nextTime)
        {
            _rank = rank;
            _score = score;
            _tableRank = tableRank;
            _nextTime = nextTime;

            _fntRankAll.text = "第" + _rank + "名";
            _fntRankTable.text = _tableRank.ToString();

            if (RoomMatch.Inst.roomTournamentLevel == 1)
            {
                _tieltFnt.text = RoomMatchData._30beiEndName[RoomMatchData.roomMatchIdx];
            }
            else
            {
                _tieltFnt.text = RoomMatchData._300beiEndName[RoomMatchData.roomMatchIdx];
            }
            _myNameFnt.text = Utils.CheckUserNameLengthLimit(Me.name,14);
            // Index 0 shows _obj2 and other indexes show _obj1; the score goes to _fntScore1 in
            // both cases.
            if (RoomMatchData.roomMatchIdx == 0)
            {
                _obj1.gameObject.SetActive(false);
                _obj2.gameObject.SetActive(true);
                _fntScore1.text = _score.ToString();
            }
            else
            {
                _obj1.gameObject.SetActive(true);
                _obj2.gameObject.SetActive(false);
                _fntScore1.text = _score.ToString();
            }
            _myScoreFnt.text = _score.ToString();

            // For a first-place player the first entry of the shared rank list is removed before
            // the list is drawn, so the list below starts from the second entry.
            if (_rank == 1)
            {
                RoomMatch.Inst._rankList.RemoveAt(0);
            }
            var level = RoomMatch.Inst.roomTournamentLevel;
            _level = level;

            // SetMyChampion runs after SetReward so that its fixed texts for ranks 1 and 2 replace
            // the config ones.
            SetReward(level);
            SetDeskReward(level);

            SetRankTop3(_myRankFnt, _rank, myTop3);

            SetMyChampion(level);

            // An empty next time leaves _fntNextTime as it was.
            if (_nextTime != "")
            {
                _fntNextTime.text = nextTime;
            }

            // Content height grows by 33 per entry and each cell sits 33 lower than the one
            // before: with 5 entries offsetMin.y is -165, and the third cell (j = 2) is at y -82.
            _endList.content.offsetMin = new Vector2(0, -RoomMatch.Inst._rankList.Count * 33);
            for (int j = 0; j < RoomMatch.Inst._rankList.Count; j++)
            {
                var cell = Asset.LoadPrefab<RoomMatchEndCell>(_endList.content.transform, "ui_room_match", "end_cell");
                cell.transform.localPosition = new Vector3(181, -16 - 33 * j, 1);

                var data = RoomMatch.Inst._rankList[j];
                // A null entry still gets a cell, left with its prefab content.
                if (data != null)
                {
                    cell.SetData(data, _level, j);
                }
            }
        }

        /// <summary>
        /// Level 1 rewards the top 6 ranks and other levels the top 10; a rank beyond that gets the
        /// no-reward text and a different button label. A reward count of 1 shows only the
        /// description; otherwise the count is appended after '*', so a count of 3 gives
        /// description*3.
        /// </summary>
        private void SetReward(int level)
        {
            int size = (level == 1) ? 6 : 10;
            if (_rank > size)
            {
                _myRewardFnt.text = "无奖励";
                textBtn.text = "确定";
                _rankAllReward.text = "无奖励";
                return;
            }
            textBtn.text = "领取";
            if (Config.GetRoomTournamentRewardNum(level, _rank) == 1)
            {
                _rankAllReward.text = Config.GetRoomTournamentRewardDes(level, _rank);
                _myRewardFnt.text = Config.GetRoomTournamentRewardDes(level, _rank);
                return;
            }
            _rankAllReward.text = Config.GetRoomTournamentRewardDes(level, _rank) + "*" + Config.GetRoomTournamentRewardNum(level, _rank);
            _myRewardFnt.text = Config.GetRoomTournamentRewardDes(level, _rank) + "*" + Config.GetRoomTournamentRewardNum(level, _rank);
        }

        /// <summary>
        /// Only table rank 1 gets the table reward as description*count, and any other table rank
        /// shows the no-reward text. Both paths replace the plain number set in SetData with a
        /// formatted rank.
        /// </summary>
        private void SetDeskReward(int level)
        {
            if (_tableRank == 1)
            {
                _fntRankTable.text = "第" + _tableRank + "名";
                _rankTableReward.text = Config.GetRoomTournamentTableRewardDes(level) + "*" + Config.GetRoomTournamentTableRewardNum(level);
                return;
            }
            _fntRankTable.text = "第" + _tableRank + "名";
            _rankTableReward.text = "无奖励";
        }

        /// <summary>
        /// Ranks 1 to 3 hide the number and show the matching medal sprite; any other rank shows
        /// the number and hides the medal.
        /// </summary>
        private void SetRankTop3(Text fnt, int rank, Image top3)
        {
            switch (rank)
            {
                case 1:
                    fnt.gameObject.SetActive(false);
                    top3.sprite = Asset.LoadSprite("atlas_common", "common_medal_1");
                    top3.gameObject.SetActive(true);
                    break;
                case 2:
                    fnt.gameObject.SetActive(false);
                    top3.sprite = Asset.LoadSprite("atlas_common", "common_medal_2");
                    top3.gameObject.SetActive(true);
                    break;
                case 3:
                    fnt.gameObject.SetActive(false);
                    top3.sprite = Asset.LoadSprite("atlas_common", "common_medal_3");
                    top3.gameObject.SetActive(true);
                    break;
                default:
                    fnt.gameObject.SetActive(true);
                    fnt.text = rank.ToString();
                    top3.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Only ranks 1 and 2 at level 1 or 2 change anything; every other combination keeps the
        /// texts from SetReward.
        /// </summary>
        private void SetMyChampion(int level)
        {
            if (_rank == 1)
            {
                if (level == 1)
                {
                    _myRewardFnt.text = RoomMatchData._30beiNo1Reward[RoomMatchData.roomMatchIdx];
                    _rankAllReward.text = RoomMatchData._30beiNo1Reward[RoomMatchData.roomMatchIdx];
                }
                else if (level == 2) // 300倍
                {
                    _myRewardFnt.text = RoomMatchData._300beiNo1Reward[RoomMatchData.roomMatchIdx];
                    _rankAllReward.text = RoomMatchData._300beiNo1Reward[RoomMatchData.roomMatchIdx];
                }
            }
            else if (_rank == 2)
            {
                if (level == 1)
                {
                    _myRewardFnt.text = RoomMatchData._30beiNo2Reward[RoomMatchData.roomMatchIdx];
                    _rankAllReward.text = RoomMatchData._30beiNo2Reward[RoomMatchData.roomMatchIdx];
                }
                else if (level == 2)
                {
                    _myRewardFnt.text = RoomMatchData._300beiNo2Reward[RoomMatchData.roomMatchIdx];
                    _rankAllReward.text = RoomMatchData._300beiNo2Reward[RoomMatchData.roomMatchIdx];
                }
            }
        }

        /// <summary>
        /// Sends the reward request whatever the rank, then destroys the window.
        /// </summary>
        public void OnBtnReward()
        {
            NetSender.RoomMatchReward();
            Destroy(gameObject);
        }
    }
}
