/*
 * An achievement rules window adding nothing to WindowBase.
 */
using UnityEngine;
namespace Fish
{
    public class AchievementRules : WindowBase
    {

    }
}
