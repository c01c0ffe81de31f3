using UnityEngine;
using UnityEngine.UI;

namespace Fish
{
    /// <summary>
    /// A room's download badge in the lobby: ShowDownload marks the room's pack as not yet
    /// downloaded; ShowWaiting starts the progress of a download of that many bytes and
    /// SetProgress moves it (0 to 1), the fill and the text ("12MB 40%") following.
    /// </summary>
    public class DownloadView : MonoBehaviour
    {
        public GameObject downloadIcon;
        public GameObject progressGroup;
        public Image progress;
        public Text percent;

        private int megabytes;

        public void ShowDownload()
        {
            downloadIcon.SetActive(true);
            progressGroup.SetActive(false);
        }

        public void ShowWaiting(int size)
        {
            downloadIcon.SetActive(false);
            progressGroup.SetActive(true);
            // Rounds up to whole MB: 1,500,000 bytes shows as 2MB.
            megabytes = (size + (1024 * 1024 - 1)) / (1024 * 1024);
            SetProgress(0);
        }

        public void SetProgress(float value)
        {
            progress.fillAmount = value;
            percent.text = string.Format("{0}MB {1}%", megabytes, (int)(value * 100));
        }
    }
}
