/*
 * Queues popup windows by priority and shows them one at a time. Show looks up the prefab's
 * priority, appends the request to a shared static list and re-sorts it. StartPopTask shows the
 * entry at the head of the list through Popup.Show and then removes it, and ContinuePopTask only
 * forwards to it. Nothing appears until StartPopTask is called, and each call shows at most one
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Fish
{
    public class PopUpQueue
    {
        /// <summary>
        /// A lower number pops first, so "3day_gift" (1) is shown ahead of "sign_in" (2) when both
        /// are queued.
        /// </summary>
        public static Dictionary<string, int> popPriority = new Dictionary<string, int>()
        {
            {"3day_gift",1 },
            {"sign_in",2 },
        };

        private class PopWinInfo : IComparer<PopWinInfo>
        {
            public string bundleName;
            public string prefabName;
            public int priority;

            public PopWinInfo(string bundleName, string prefabName, int priority)
            {
                this.priority = priority;
                this.bundleName = bundleName;
                this.prefabName = prefabName;
            }

            int IComparer<PopWinInfo>.Compare(PopWinInfo x, PopWinInfo y)
            {
                return x.priority - y.priority;
            }
        }

        private static List<PopWinInfo> popWinList = new List<PopWinInfo>();

        public static void Show(string bundleName, string prefabName)
        {
            // Throws for a prefab name that is not in popPriority.
            int priority = popPriority[prefabName];
            PopWinInfo winInfo = new PopWinInfo(bundleName, prefabName, priority);
            popWinList.Add(winInfo);
            // The new instance only supplies the comparer, so its empty names and zero priority
            // are never read. Sorting after every add keeps the lowest priority at index 0.
            popWinList.Sort(new PopWinInfo("", "", 0));
        }
        public static void ContinuePopTask()
        {
            StartPopTask();
        }
        public static void StartPopTask()
        {
            if (popWinList.Count == 0)
            {
                return;
            }
            PopWinInfo winInfo = popWinList[0];
            Popup.Show(winInfo.bundleName, winInfo.prefabName);
            popWinList.RemoveAt(0);
        }
    }


}
