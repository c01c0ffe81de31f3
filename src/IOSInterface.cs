/*
 * Declares only an empty constructor, so all behavior is SDKInterface's.
 */
using AOT;
using UnityEngine;

namespace Fish
{
    public class IOSInterface : SDKInterface
    {
        public IOSInterface()
        {
        }
    }
}
