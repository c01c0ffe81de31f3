/*
 * Every 18 seconds checks FPS.fps2 and, when it is under 25, steps the saved quality level down by
 * one, broadcasts the new level and offers the settings popup.
 */
using UnityEngine;

namespace Fish
{
    public class GameQuality : MonoBehaviour
    {
        void Start()
        {
            InvokeRepeating("CheckFPS", 18f, 18f);
        }

        void CheckFPS()
        {
            if (FPS.fps2 < 25)
            {
                int level = PlayerPrefs.GetInt("quality_level", 1);
                // Level 0 is the floor; from the default of 1, one slow check reaches it and later
                // checks change nothing.
                if (level > 0)
                {
                    level --;
                    PlayerPrefs.SetInt("quality_level", level);
                    EventCenter.Trigger("set_graphic_quality", level);
                    
                    MessageBox.Inst.Show(ShowSetting, "已自动降低游戏画质, 您可以在设置里更改");
                }
            }
        }

        void ShowSetting()
        {
            Popup.Show("ui_common", "setting");
        }
    }
}
