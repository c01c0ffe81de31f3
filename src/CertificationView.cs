using UnityEngine;

namespace Fish
{
    /// <summary>
    /// The real-name certification view of a scene's view root (the lobby holds it, SceneGame adds
    /// it at a table): certification_open (the lobby's pop-up for an unverified player, the
    /// profile's account upgrade) and certification_tip (a payment refused until the player is
    /// verified) open the authentication window.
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
            Popup.Show<Authentication>("ui_base", "authentication");
        }
    }
}
