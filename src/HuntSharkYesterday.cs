/*
 * Yesterday's ranking popup: creates ten rows, clears them, then fills up to six from yesterday's
 * list.
 */
using System;
using UEObject = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class HuntSharkYesterday : WindowBase
    {
        public UIScrollView scrooView;

        void Start()
        {
            for (int i = 0; i < 10; i++)
            {
                scrooView.Copy(i);
            }
            scrooView.Clear();
            for (int i = 0, length = ActivityHuntShark.inst.yesterday.Count; i < length && i < 6; i++)
            {
                scrooView.Copy(i).GetComponent<HuntSharkYesterdayItem>().Init(ActivityHuntShark.inst.yesterday[i]);
            }
        }
    }
}
