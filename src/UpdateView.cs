using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// The app update window of the boot scene. Its update button opens the store page
    /// (updateUrl); unless the update is forced, that button and the later button then go on to
    /// login through the boot scene, and the later button shows only then. A forced update keeps
    /// the window up. boot is the boot scene that opened it.
    /// </summary>
    public class UpdateView : MonoBehaviour
    {
        public SceneBoot boot;
        public bool isForce;
        public string updateUrl;

        public GameObject btnLater;
        public Text tips;

        private void Start()
        {
            btnLater.SetActive(!isForce);
            tips.text = isForce ? "发现新版本，请更新后继续游戏" : "发现新版本，建议您更新";
        }

        public void OnBtnUpdate()
        {
            Application.OpenURL(updateUrl);
            if (!isForce)
            {
                GoOn();
            }
        }

        public void OnBtnLater()
        {
            if (!isForce)
            {
                GoOn();
            }
        }

        private void GoOn()
        {
            Destroy(gameObject);
            boot.GotoLogin();
        }
    }
}
