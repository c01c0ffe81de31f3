/*
 * Plays a one-off banner that slides in from beyond the right edge to a fixed point, waits 4
 * seconds, then slides out past the left edge while fading, and finally hides itself. ShowBanner
 * picks the looping Spine animation from _actList by index.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

namespace Fish
{
    public class RoomMatchBanner : MonoBehaviour
    {
        public SkeletonGraphic banner;
        public List<string> _actList = new List<string>() {
            "start_1",
            "start_2",
            "start_3",
            "start_4",
        };

        /// <summary>
        /// Travel times use a speed of 200 units per second; with uiWidth 1800 the banner starts at
        /// 1000, the slide to -200 takes 6 seconds, and the exit goes to -1500.
        /// </summary>
        public void ShowBanner(int idx)
        {
            int y = 50;
            var uiWidth = Position.uiWidth;
            var startPos = uiWidth / 2 + 100;
            var centerPos = -200;
            var time1 = (startPos - centerPos) / 200;
            var endPos = -uiWidth / 2 - 600;
            var time2 = (Mathf.Abs(endPos - centerPos)) / 200;

            gameObject.SetActive(true);
            // Tracks are cleared and the object is moved to the start before the sequence, so each
            // call begins at the right edge with no animation left from an earlier run.
            banner.AnimationState.ClearTracks();
            gameObject.transform.localPosition = new Vector3(startPos, y, 0);
            // idx must be a valid index into _actList (0 to 3), and the looping animation is added
            // on track 15 * idx.
            gameObject.RunAction(GAction.Sequence(
                GAction.CallFunc(() => { banner.AnimationState.AddAnimation(15 * idx, _actList[idx], true, 0f); }),
                                            GAction.Spawn(GAction.MoveTo(time1, centerPos, y),
                                                          GAction.FadeTo(time1, 1f)),
                                            GAction.DelayTime(4f),
                                            GAction.Spawn(GAction.MoveTo(time2, endPos, y),
                         GAction.FadeTo(time2, 0f)),
                                            GAction.CallFunc(() =>
                                            {
                                                banner.AnimationState.ClearTracks();
                                            }),
                                            GAction.Hide()
                            ));
        }
    }
}
