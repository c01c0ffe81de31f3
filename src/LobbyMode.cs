/*
 * Runs the lobby room-selection panel of four Spine room entries. On start, and again on game-data
 * events, it may re-lay the rooms out. It locks rooms whose minimum weapon is above the player's,
 * and it shows a download badge while a room's resource groups are still missing. Gold changes
 * only recheck the locks. Entering rooms 2 to 4 first syncs their cumulative groups ("game2", then
 * up to "game4") through Res. The downloading flag blocks a second entry while a sync runs, and
 * the destroyed flag keeps callbacks off the UI once the object is gone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Spine.Unity;

namespace Fish
{
    public class LobbyMode : MonoBehaviour
    {
        public SkeletonGraphic room1;
        public SkeletonGraphic room2;
        public SkeletonGraphic room3;
        public SkeletonGraphic room4;
        public DownloadView download1;
        public DownloadView download2;
        public DownloadView download3;
        public DownloadView download4;

        /// <summary>
        /// Set in OnDestroy and checked by every asynchronous callback before it touches a view.
        /// </summary>
        bool destroyed = false;
        /// <summary>
        /// True from the start of a group sync until its completion callback, so clicks on other
        /// rooms are ignored meanwhile.
        /// </summary>
        bool downloading = false;


        void Start()
        {
            destroyed = false;
            // Under the same condition used in OnEvtGameData, room1 is hidden and the other rooms
            // shift left.
            if (Me.level >= 13 || Me.weaponId >= 2134)
            {
                Refresh();
            }

            CheckRoom(room2, 28002);
            CheckRoom(room3, 28003);
            CheckRoom(room4, 28005);
            CheckAllRoomRes();
        }

        /// <summary>
        /// The room groups build on each other: room3 also needs "game2", and room4 needs "game2"
        /// and "game3" as well.
        /// </summary>
        void CheckAllRoomRes()
        {
            CheckRoomRes(room2, "game2");
            CheckRoomRes(room3, "game2", "game3");
            CheckRoomRes(room4, "game2", "game3", "game4");
        }

        void OnDestroy()
        {
            destroyed = true;
        }

        void OnEnable()
        {
            EventCenter.Listen("evt_get_hall_gamedata_sucess", OnEvtGameData);
            EventCenter.Listen("gold_info_change", this.OnEventGoldChanged);
        }

        void OnDisable()
        {
            EventCenter.Ignore("evt_get_hall_gamedata_sucess", OnEvtGameData);
            EventCenter.Ignore("gold_info_change", this.OnEventGoldChanged);
        }

        void OnEvtGameData(object[] arr)
        {
            if (Me.level >= 13 || Me.weaponId >= 2134)
            {
                Refresh();
            }

            CheckRoom(room2, 28002);
            CheckRoom(room3, 28003);
            CheckRoom(room4, 28005);
        }

        void OnEventGoldChanged(object[] arr)
        {
            CheckRoom(room2, 28002);
            CheckRoom(room3, 28003);
            CheckRoom(room4, 28005);
        }

        void Refresh()
        {
            room1.gameObject.SetActive(false);
            room4.gameObject.SetActive(true);

            float x2 = room2.transform.localPosition.x;
            // Each room moves 350 units left but no further than its own floor (-350, 0, 350).
            // This lets Refresh run again on every game-data event without drifting. Example:
            // room3 at x 350 goes to 0; a second call gives max(-350, 0) = 0, so it stays there.
            // The y position is reset to 0.
            room2.transform.localPosition = new Vector3(Math.Max(x2 - 350, -350), 0);
            float x3 = room3.transform.localPosition.x;
            room3.transform.localPosition = new Vector3(Math.Max(x3 - 350, 0), 0);
            float x4 = room4.transform.localPosition.x;
            room4.transform.localPosition = new Vector3(Math.Max(x4 - 350, 350), 0);
        }

        void CheckRoom(SkeletonGraphic room, int roomId)
        {
            RoomList.RoomInfo info = RoomList.inst.GetRoomInfo(roomId);
            GameObject lockGo = room.transform.Find("lock").gameObject;
            // A room is locked while Me.weaponId is below the room's minWeapon. The "dark"
            // animation loops on track 0 only if the Spine state exists yet.
            if (Me.weaponId < info.minWeapon)
            {
                if (room.AnimationState != null)
                    room.AnimationState.SetAnimation(0, "dark", true);
                lockGo.SetActive(true);
            }
            else
            {
                lockGo.SetActive(false);
            }
        }

        void CheckRoomRes(SkeletonGraphic room, params string[] pkgs)
        {
            GameObject dl = room.transform.Find("download_waiting").gameObject;
            // A positive count from Res.CheckGroups means at least one group still has to be
            // fetched, so the "download_waiting" child is shown.
            if (Res.CheckGroups(null, pkgs) > 0)
            {
                if (!destroyed)
                {
                    dl.SetActive(true);
                    dl.GetComponent<DownloadView>().ShowDownload();
                }
            }
            else
            {
                if (!destroyed)
                {
                    dl.SetActive(false);
                }
            }
        }

        public void OnBtnRoom1()
        {
            // Room 28001 is entered at once, with no resource check.
            Logic.EnterRoom(28001);
        }

        void EnterRoom(int roomId, SkeletonGraphic room, DownloadView downloadView, params string[] groups)
        {
            // A sync is already running, so this click is dropped rather than starting a second
            // download.
            if (downloading)
            {
                return;
            }

            // The same count is shown on the waiting view. Zero skips the download and enters the
            // room straight away.
            int count = Res.CheckGroups(null, groups);
            if (count > 0)
            {
                downloading = true;
                downloadView.gameObject.SetActive(true);
                downloadView.ShowWaiting(count);
                RoomList.inst.GetRoomInfo(roomId);
                Res.SyncGroups(percent =>
                {
                    if (!destroyed)
                    {
                        downloadView.SetProgress(percent);
                    }
                }, success =>
                {
                    // Cleared before the result is checked, so a retry or another room can start a
                    // new sync.
                    downloading = false;
                    if (success)
                    {
                        if (!destroyed)
                        {
                            downloadView.gameObject.SetActive(false);
                            // Rooms share groups, so finishing one download may clear the badges
                            // of other rooms too.
                            CheckAllRoomRes();
                            Logic.EnterRoom(roomId);
                        }
                    }
                    else
                    {
                        Debug.LogWarningFormat("Enter room failed! room={0}", roomId);
                        // Failed downloads retry after half a second with no limit, keeping the
                        // progress view up, while the lobby is there.
                        if (!destroyed)
                        {
                            StartCoroutine(ReEnterRoom(roomId, room, downloadView, groups));
                        }
                    }

                }, groups);
            }
            else
            {
                Logic.EnterRoom(roomId);
            }
        }

        /// <summary>
        /// Waits half a second, then runs the whole check again with the same arguments. If the
        /// groups have arrived in the meantime, the room is entered without another download.
        /// </summary>
        IEnumerator ReEnterRoom(int roomId, SkeletonGraphic room, DownloadView downloadView, params string[] groups)
        {
            yield return new WaitForSeconds(0.5f);
            EnterRoom(roomId, room, downloadView, groups);
        }

        public void OnBtnRoom2()
        {
            EnterRoom(28002, room2, download2, "game2");
        }

        public void OnBtnRoom3()
        {
            EnterRoom(28003, room3, download3, "game2", "game3");
        }

        public void OnBtnRoom4()
        {
            EnterRoom(28005, room4, download4, "game2", "game3", "game4");
        }
    }
}
