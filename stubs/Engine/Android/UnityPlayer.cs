// Stand-in for the Java side of Unity's Android player (com.unity3d.player.UnityPlayer): native code
// answers scripts by UnitySendMessage, queued and delivered on the main thread after the scripts'
// updates of the coming player-loop frame.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        private static readonly List<string[]> queue = new List<string[]>();

        static UnityPlayer()
        {
            PlayerLoop.afterUpdate += dt => Deliver();
        }

        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            queue.Add(new[] { gameObject, methodName, message });
        }

        private static void Deliver()
        {
            string[][] due = queue.ToArray();
            queue.Clear();
            foreach (string[] m in due)
            {
                GameObject target = GameObject.Find(m[0]);
                if (target == null)
                {
                    Debug.LogWarning("UnitySendMessage: object " + m[0] + " not found");
                    continue;
                }
                target.SendMessage(m[1], m[2]);
            }
        }
    }
}
