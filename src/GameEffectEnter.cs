using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The entrance of a special fish or boss: the prefab named as this node (e.g. 1401_effect,
    /// 1505_enterEffect) plays in the middle of the screen with the fish's name on it, then fades
    /// and the node removes itself; it goes at once when its fish dies first. fishId and fishResId
    /// are set right after the node is added, before its Start.
    /// </summary>
    public class GameEffectEnter : MonoBehaviour
    {
        private const float ShowTime = 4f;
        private const float FadeTime = 0.5f;

        public int fishId;
        public int fishResId;

        private void OnEnable()
        {
            EventCenter.Listen("fish_die", OnEventFishDie);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("fish_die", OnEventFishDie);
        }

        private void Start()
        {
            GameObject enterGo = Asset.LoadPrefab(transform, "effect", gameObject.name);
            if (enterGo == null)
            {
                Destroy(gameObject);
                return;
            }
            enterGo.transform.localPosition = Vector3.zero;
            Config.Fish fishCfg = Config.GetFish(fishResId);
            Transform nameTran = enterGo.transform.Find("name");
            if (fishCfg != null && nameTran != null)
            {
                Text nameText = nameTran.GetComponent<Text>();
                if (nameText != null)
                {
                    nameText.text = Config.Str(fishCfg.fishName);
                }
            }
            enterGo.transform.localScale = Vector3.zero;
            enterGo.RunAction(GAction.Sequence(
                GAction.ScaleTo(0.3f, 1f, 1f, 1f).Ease(EaseType.QuadOut),
                GAction.DelayTime(ShowTime),
                GAction.FadeTo(FadeTime, 0f)
            ));
            gameObject.RunAction(GAction.Sequence(
                GAction.DelayTime(0.3f + ShowTime + FadeTime),
                GAction.RemoveSelf()
            ));
        }

        /// <summary>arr[0] is the fish id.</summary>
        private void OnEventFishDie(params object[] arr)
        {
            if ((int)arr[0] == fishId)
            {
                Destroy(gameObject);
            }
        }
    }
}
