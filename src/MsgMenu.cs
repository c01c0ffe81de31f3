using System.Collections.Generic;

namespace Fish
{
    /// <summary>Lobby side menu buttons, by name (menu_list).</summary>
    public class MsgMenuList
    {
        public List<string> menus;
    }
}
