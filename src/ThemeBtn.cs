/*
 * Lobby theme-task button: its sprite is chosen by which theme name the config entry contains, and
 * a click opens the activity window on that tab after syncing resources.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    public class ThemeBtn : MonoBehaviour
    {
        private void Start()
        {
            Activity.ActivityInfo activityInfo;
            Activity.inst.config.TryGetValue("theme_task", out activityInfo);
            // No theme_task config keeps the default sprite.
            if (activityInfo == null)
            {
                return;
            }
            Image btn = GetComponent<Image>();
            // The first matching name wins; a name with none keeps the default.
            if (activityInfo.name.Contains("双旦"))
            {
                btn.sprite = Asset.LoadSprite("atlas_lobby", "lobby_icon_shuangdan");
            }
            else if (activityInfo.name.Contains("小寒"))
            {
                btn.sprite = Asset.LoadSprite("atlas_lobby", "lobby_icon_xiaohan");
            }
            else if (activityInfo.name.Contains("大寒"))
            {
                btn.sprite = Asset.LoadSprite("atlas_lobby", "lobby_icon_dahan");
            }
        }
        public void OnBtn()
        {
            // Set before the sync so the tab is in place when the popup opens.
            Activity.inst.showTab = "theme_task";
            Res.SyncGroups((p) =>
            {
            }, (bool success) =>
            {
                if (success)
                {
                    Popup.Show("ui_activity", "activity");
                }
            }, "activity");
        }
    }
}
