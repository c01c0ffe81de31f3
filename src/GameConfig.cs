using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The tables that game_get_game_config sends after login: VIP descriptions by level (config
    /// string keys), the guns in display order, and the wings on show (null until it arrives).
    /// </summary>
    public class GameConfig
    {
        public static readonly GameConfig inst = new GameConfig();

        public Dictionary<int, string> vipConfig = new Dictionary<int, string>();
        public List<int> gunConfig = new List<int>();
        public List<int> wingConfig;

        public void SetGameVipConfig(Dictionary<int, string> configs)
        {
            vipConfig = configs ?? new Dictionary<int, string>();
        }

        public void SetGameGunConfig(List<int> guns)
        {
            gunConfig = guns ?? new List<int>();
        }

        /// <summary>The wing entries are built from it now, with the owned wings known so far.</summary>
        public void SetGameWingConfig(List<int> wings)
        {
            wingConfig = wings ?? new List<int>();
            Wing.inst.InitGameConfigWing();
        }
    }
}
