/*
 * Keeps the in-room leaderboard cells in step with rank updates from the event center. Each update
 * stores entries by their 1-based index in _updateRank and writes rank and score into the matching
 * cell. It then compares the local player's entry against _lastRank to play an up or down
 * animation, and moves the highlight from _lastLoc to the new location. Match end hides every
 * cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class RoomMatchRank : MonoBehaviour
    {
        public RoomMatchRankCell[] rankList;
        public Dictionary<int, MsgRoomTournamentRank.UpdateRMRank> _updateRank =
            new Dictionary<int, MsgRoomTournamentRank.UpdateRMRank>();

        /// <summary>
        /// Both fields at -1 mark the first update; after one update _lastLoc holds a real
        /// location, so later updates merge into the dictionary instead of rebuilding it.
        /// </summary>
        public int _lastRank = -1;
        public int _lastLoc = -1;

        void OnEnable()
        {
            EventCenter.Listen("room_match_update_rank", OnEventUpdateRank);
            EventCenter.Listen("room_match_end", OnEventShowEnd);
        }

        void OnDisable()
        {
            EventCenter.Ignore("room_match_update_rank", OnEventUpdateRank);
            EventCenter.Ignore("room_match_end", OnEventShowEnd);
        }

        private void OnEventShowEnd(params object[] arr)
        {
            for (int i = 0; i < rankList.Length; i++)
            {
                rankList[i].gameObject.SetActive(false);
            }
        }


        private void OnEventShowRank(params object[] arr)
        {
        }

        private void OnEventHideRank(params object[] arr)
        {
        }


        private void OnEventUpdateRank(params object[] arr)
        {
            List<MsgRoomTournamentRank.UpdateRMRank> rank = (List<MsgRoomTournamentRank.UpdateRMRank>) arr[0];
            int loc = (int) arr[1];
            int len = (int) arr[2];

            // First update rebuilds the dictionary; Add throws if two entries in one batch share
            // an index. Cells are switched on here by list position, and below by index.
            if (_lastLoc == -1 && _lastRank == -1)
            {
                _updateRank.Clear();
                for (int i = 0; i < rank.Count; i++)
                {
                    MsgRoomTournamentRank.UpdateRMRank cell = rank[i];
                    _updateRank.Add(cell.index, cell);
                    rankList[i].gameObject.SetActive(true);
                }

                if (_updateRank.Count > 0)
                {
                    EventCenter.Trigger("rmatch_show_rank");
                }
            }
            else
            {
                for (int i = 0; i < rank.Count; i++)
                {
                    MsgRoomTournamentRank.UpdateRMRank cell = rank[i];
                    _updateRank[cell.index] = cell;
                }
            }

            // Entry indices are 1-based, so index 1 fills rankList[0]; an index of 0, or one above
            // the cell count, throws.
            for (int i = 0; i < rank.Count; i++)
            {
                RoomMatchRankCell rc = rankList[rank[i].index - 1];
                rc.SetRank(rank[i].rank);
                rc.SetScore(rank[i].score);

                rc.gameObject.SetActive(true);
            }


            UpdateMyRankInfo(len, loc);
        }

        /// <summary>
        /// loc is the local player's 1-based index and must be a key in _updateRank, or the indexer
        /// throws. Example: with _lastRank 3, a new rank of 2 plays the up animation and stores 2;
        /// a new rank of 3 plays nothing.
        /// </summary>
        void UpdateMyRankInfo(int len, int loc)
        {
            if (_updateRank[loc] != null && _updateRank[loc].rank < _lastRank)
            {
                _lastRank = _updateRank[loc].rank;
                rankList[loc - 1].ShowUpAction();
            }
            else if (_updateRank[loc] != null && _updateRank[loc].rank > _lastRank)
            {
                _lastRank = _updateRank[loc].rank;
                rankList[loc - 1].ShowDownAction();
            }

            if (loc != _lastLoc)
            {
                rankList[loc - 1].SetMyPicture(1);

                if (_lastLoc != -1)
                {
                    rankList[_lastLoc - 1].SetMyPicture(0);
                }
                _lastLoc = loc;
            }


            // Hides the first four cells and reshows the first len, so rankList needs at least
            // four cells and len cannot exceed its length.
            for (int i = 0; i < 4; i++)
            {
                rankList[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < len; i++)
            {
                rankList[i].gameObject.SetActive(true);
            }
        }
    }
}
