/*
 * Shows the number of minutes passed to SetData as text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class ArenaNearlyEnd : MonoBehaviour
    {
        public Text textMinute;

        public void SetData(int minute)
        {
            textMinute.text = minute.ToString();
        }

    }
}
