/*
 * Plays the summon effect and reveals the summoned fish. A skill_summon event flies an effect from
 * the summoning seat to the start of the first wave path on the named track and queues that path
 * id. Each later fish_new whose wave path matches the head of the queue dequeues it and makes that
 * fish play its appear animation. Matching uses path ids in first-in, first-out order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fish
{
    /// <summary>
    /// 负责召唤控制
    /// </summary>
    public class SkillSummon : MonoBehaviour
    {
        private void OnEnable()
        {
            EventCenter.Listen("skill_summon", new Action<object[]>(OnEventSummon));
            EventCenter.Listen("fish_new", new Action<object[]>(OnEventSummonFishNew));
        }

        private void OnDisable()
        {
            EventCenter.Ignore("skill_summon", new Action<object[]>(OnEventSummon));
            EventCenter.Ignore("fish_new", new Action<object[]>(OnEventSummonFishNew));
        }

        /// <summary>
        /// Holds path ids in summon order; a fish_new on any other path leaves the head unchanged
        /// and waits.
        /// </summary>
        Queue<int> summonPathList = new Queue<int>();

        void OnEventSummon(params object[] arr)
        {
            int seatId = (int)arr[0];
            string trackName = (string)arr[1];

            var screenPos = Position.GetSeatPositionUI(Position.GetRelativeSeat(seatId));
            var waveList = Track.GetWaves(trackName);
            if (waveList != null)
            {
                // Only the first wave's path is used, both to aim the effect and as the queued
                // key.
                Path path = Path.Get(waveList[0].pathId);
                if (path != null)
                {
                    var firstPt = Position.ConvertPtUI(Position.View2UI(path.path[0]));
                    Vector3 flyEndPos = new Vector3(firstPt.x, firstPt.y, 50000f);

                    GameEffect.inst.Summon(screenPos, flyEndPos);
                    summonPathList.Enqueue(path.pathId);
                }
            }
        }

        void OnEventSummonFishNew(params object[] arr)
        {
            if (summonPathList.Count == 0) return;

            // The fish_new event carries its wave as the fourth argument; events without a wave
            // are ignored.
            var wave = (FishWave)arr[3];
            if (wave == null) return;

            int pathId = wave.pathId;
            if (summonPathList.Peek() == pathId)
            {
                summonPathList.Dequeue();

                GameView.inst.GetFishByFishId(wave.fishId).SummonAppear();
            }
        }
    }
}
