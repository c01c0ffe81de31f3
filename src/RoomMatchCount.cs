/*
 * Shows a start countdown of t by loading the matching sprite into both images, passing t to the
 * animator, and destroying the object t + 6 seconds later.
 */
using TMPro;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace Fish
{
    public class RoomMatchCount : MonoBehaviour
    {
        public Animator ani;
        public Image textImg1;
        public Image textImg2;

        public void ShowCountDown(int t)
        {
            textImg1.sprite = Asset.LoadSprite("atlas_count_down", "count_down_text_" + t);
            textImg2.sprite = Asset.LoadSprite("atlas_count_down", "count_down_text_" + t);
            ani.SetInteger("count", t);
            Destroy(gameObject, t + 6);
        }
    }
}
