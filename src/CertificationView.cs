using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The real-name certification view of a scene's view root (the lobby holds it, SceneGame adds
    /// it at a table): certification_open (0: the lobby's pop-up for an unverified player; 1: the
    /// profile's account upgrade, on the phone page) and certification_tip (2: a payment refused
    /// until the player is verified) open the authentication window; a second argument true shows
    /// its close button.
    /// </summary>
    public class CertificationView : MonoBehaviour
    {
        private void OnEnable()
        {
            EventCenter.Listen("certification_open", OnEvtOpen);
            EventCenter.Listen("certification_tip", OnEvtOpen);
        }

        private void OnDisable()
        {
            EventCenter.Ignore("certification_open", OnEvtOpen);
            EventCenter.Ignore("certification_tip", OnEvtOpen);
        }

        private void OnEvtOpen(object[] arr)
        {
            int from = arr.Length > 0 ? (int)arr[0] : 0;
            if (from == 0 && Certificate.inst.isCertification)
            {
                return;
            }
            Authentication window = Popup.Show<Authentication>("ui_base", "authentication");
            if (window == null)
            {
                return;
            }
            if (from == 1)
            {
                window.card_panel.SetActive(false);
                window.vcode_panel.SetActive(true);
            }
            if (arr.Length > 1 && (bool)arr[1])
            {
                window.closeBtn.SetActive(true);
            }
        }
    }
}
