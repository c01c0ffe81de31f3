/*
 * Empty window type that adds nothing beyond what WindowBase provides.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Fish
{
    public class MemberWeek : WindowBase
    {
       
    }
}
