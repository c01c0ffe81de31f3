using UnityEngine;

namespace Fish
{
    /// <summary>
    /// Runs GActions on a GameObject: RunAction starts one (it takes its first step on the next
    /// frame), StopAllActions ends every action running or about to run on that object.
    /// </summary>
    public static class GameObjectExtension
    {
        public static void RunAction(this GameObject go, GAction action)
        {
            GAction.Run(go, action);
        }

        public static void StopAllActions(this GameObject go)
        {
            GAction.StopAll(go);
        }
    }
}
