/*
 * Base for activity views; Init takes JSON data and does nothing by default.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Fish
{
    public class ActivityBase : MonoBehaviour
    {
        public virtual void Init(JObject jobj)
        {
        }
    }
}
