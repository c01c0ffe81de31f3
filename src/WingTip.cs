using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The wing tips of a game room: when a worn wing's bonus takes effect, Show floats a short
    /// tip naming it, which rises, fades and goes. Tips shown together stack upwards. Inst is the
    /// room's instance while it lives.
    /// </summary>
    public class WingTip : MonoBehaviour
    {
        /// <summary>The wing bonuses: skills last 3 s longer, locking starts by itself, fury is stronger.</summary>
        public enum Types
        {
            proLong,
            autoLock,
            furyUp,
        }

        public static WingTip Inst;

        private readonly List<GameObject> tips = new List<GameObject>();

        private void Awake()
        {
            Inst = this;
        }

        private void OnDestroy()
        {
            if (Inst == this)
            {
                Inst = null;
            }
        }

        public void Show(Types type)
        {
            tips.RemoveAll(tip => tip == null);
            GameObject view = Asset.LoadPrefab(transform, "ui_game_ui", "wing_tip");
            if (view == null)
            {
                return;
            }
            view.transform.Find("text").GetComponent<Text>().text = GetText(type);
            // Each tip still shown pushes the new one 60 up, so tips of one skill do not overlap.
            view.transform.localPosition = new Vector3(0, 60 * tips.Count, 0);
            tips.Add(view);
            view.RunAction(GAction.Sequence(
                GAction.MoveBy(0.3f, new Vector3(0, 40, 0)),
                GAction.DelayTime(1.5f),
                GAction.FadeTo(0.5f, 0),
                GAction.RemoveSelf()));
        }

        private static string GetText(Types type)
        {
            switch (type)
            {
                case Types.proLong:
                    return "翅膀效果：技能时间延长3秒";
                case Types.autoLock:
                    return "翅膀效果：自动锁定";
                case Types.furyUp:
                default:
                    return "翅膀效果：狂暴威力提升";
            }
        }
    }
}
