/*
 * Keeps weapon state from game data for game id 28. The current gun id is stored on the instance,
 * and the rare-gun list and dictionary are static.
 */
namespace Fish
{
    using System.Collections.Generic;

    public class Weapon
    {
        public int gunCrgId;
        public static List<int> rareGunLists = new List<int>();
        public bool isShowForgeGuide;
        public static Dictionary<string, int> rareGunDict = new Dictionary<string, int>();
        public static List<int> ShowGunList = new List<int>();
        public List<int> _unLockList = new List<int>();
        public static Weapon inst = new Weapon();

        /// <summary>
        /// Creates a new instance only if inst has been set to null.
        /// </summary>
        public static Weapon Inst
        {
            get
            {
                if (inst == null)
                {
                    inst = new Weapon();
                }
                return inst;
            }
        }

        public void SetWeaponData(MsgGameData msg)
        {
            if (msg.gameId == 28)
            {
                this.gunCrgId = msg.gdata.gunCrgId;
                // Both static collections are replaced by the message's references, not merged;
                // other game ids leave them unchanged.
                rareGunLists = msg.gdata.rareGunLists;
                rareGunDict = msg.gdata.rareGunDict;
            }
        }
    }
}
