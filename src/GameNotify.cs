using System.Collections.Generic;

namespace Fish
{
    /// <summary>
    /// The modules' red dots: which modules have something pending, as module_tip_update tells
    /// them and module_tip_report clears them; each change raises game_notify.
    /// </summary>
    public class GameNotify
    {
        public static readonly GameNotify Inst = new GameNotify();

        private readonly Dictionary<string, bool> notifies = new Dictionary<string, bool>();

        /// <summary>Whether the module of that name has something pending (false for none or an unknown name).</summary>
        public bool GetNotify(string name)
        {
            return name != null && notifies.TryGetValue(name, out bool pending) && pending;
        }

        /// <summary>Sets the modules the update names; modules it does not name keep their state.</summary>
        public void OnMsgGameNotify(MsgGameNotify msg)
        {
            if (msg.modules != null)
            {
                foreach (KeyValuePair<string, int> pair in msg.modules)
                {
                    notifies[pair.Key] = pair.Value > 0;
                }
            }
            EventCenter.Trigger("game_notify");
        }

        /// <summary>The reported module has been seen: its dot goes.</summary>
        public void OnMsgGameNotifyReport(MsgGameNotifyReport msg)
        {
            if (msg.module != null)
            {
                notifies[msg.module] = false;
            }
            EventCenter.Trigger("game_notify");
        }
    }
}
