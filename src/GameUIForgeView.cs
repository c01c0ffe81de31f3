using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The forge view of a game room: SceneGame adds it to the view root once the table is known.
    /// A forge's result (weapon_forge) shows a moment (ui_game_ui/forge_result): on success the
    /// multiple of the cannon forged, else the failure.
    /// </summary>
    public class GameUIForgeView : MonoBehaviour
    {
        private void OnEnable()
        {
            EventCenter.Listen("weapon_forge", OnEvtForge);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("weapon_forge", OnEvtForge);
        }

        private void OnEvtForge(params object[] arr)
        {
            MsgWeaponForge msg = (MsgWeaponForge)arr[0];
            GameObject result = Asset.LoadPrefab(transform, "ui_game_ui", "forge_result");
            result.transform.Find("success").gameObject.SetActive(msg.reason == 0);
            result.transform.Find("fail").gameObject.SetActive(msg.reason != 0);
            if (msg.reason == 0)
            {
                result.transform.Find("success/multiple").GetComponent<Text>().text = Config.GetWeapon(msg.level).multiple.ToString();
            }
            result.RunAction(GAction.Sequence(GAction.DelayTime(3f), GAction.RemoveSelf()));
        }
    }
}
