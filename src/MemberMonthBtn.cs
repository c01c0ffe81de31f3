/*
 * Button handler that opens the member popup from the ui_shop bundle.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Fish
{
    public class MemberMonthBtn : MonoBehaviour
    {
        public void OnBtnMemberMonth()
        {
            Popup.Show("ui_shop", "member");
        }
    }
}
