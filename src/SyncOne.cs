/*
 * Downloads one file straight into the persistent version folder, with each download run by its
 * own component added to Global's object. A relative name is fetched from cdnUrl1 under cdnVer and
 * platform, while a name beginning with 'http' is used as the full URL. A failed request is
 * retried once on the same server, then the URL is rebuilt on cdnUrl2 and tried up to twice more.
 * That makes at most four attempts before OnFinish reports false, and OnFinish is called once per
 * Sync call, after which the component removes itself.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Fish
{
    /**
    * 下载单个文件
    * 成功或者失败，均回调一次
    */

    public class SyncOne : MonoBehaviour
    {
        private const int SERVER_COUNT = 1;
        private const int RETRY_COUNT = 1;
        private const int TIME_OUT = 300;  // 超时时间

        private string fileName;
        private Action<string, float> OnProgress;
        private Action<string, bool> OnFinish;

        private int serverCount = SERVER_COUNT; // 服务器剩余次数
        private int retryCount = RETRY_COUNT; // 同一个服务器重试次数

        private string fileUrl;  // 文件
        private string filePath; // 下载到本地

        // 同步单个文件
        public static void Sync(string fileName, Action<string, float> OnProgress = null, Action<string, bool> OnFinish = null, string saveFileName = "", int timeout = TIME_OUT)
        {
            SyncOne syncOne = Global.inst.gameObject.AddComponent<SyncOne>();
            syncOne.fileName = fileName;
            syncOne.OnProgress = OnProgress;
            syncOne.OnFinish = OnFinish;
            if(saveFileName.Length == 0) // 下载文件名
                saveFileName = fileName;
            if(fileName.StartsWith("http"))  // 全路径
            {
                syncOne.fileUrl = fileName;
            }
            else// 相对路径
            {
                syncOne.fileUrl = System.IO.Path.Combine(Global.cdnUrl1, Global.cdnVer, Global.platform, fileName);
            }

            syncOne.filePath = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, saveFileName);

            syncOne.StartCoroutine(syncOne.SyncCoroutine(timeout));
        }

        IEnumerator SyncCoroutine(int timeout)
        {
            string timeTag = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            // The timestamp query makes each attempt's URL unique, so caches do not serve an old
            // copy.
            using (UnityWebRequest uwr = UnityWebRequest.Get(fileUrl + "?t=" + timeTag))
            {
                DownloadHandlerFile fileHandler = new DownloadHandlerFile(filePath);
                // An aborted request deletes its partial file instead of leaving a truncated one
                // at filePath.
                fileHandler.removeFileOnAbort = true;
                // UnityWebRequest.timeout is in seconds, so the default is 300 seconds and
                // SyncManifest's call uses 60.
                uwr.timeout = timeout;
                uwr.method = "GET";
                uwr.downloadHandler = fileHandler;
                UnityWebRequestAsyncOperation request = uwr.SendWebRequest();

                // 获取下载进度
                while (!request.isDone)
                {
                    if (OnProgress != null)
                        OnProgress(fileName, request.progress);
                    yield return null;
                }
                if (uwr.isNetworkError || uwr.isHttpError)
                {
                    UnityEngine.Debug.LogWarning(uwr.error);
                    OnFailed(timeout);
                }
                else
                {
                    // Destroy takes effect at the end of the frame, so the callbacks below still
                    // run. Progress is set to 1 before the finish callback.
                    Destroy(this);
                    if (OnProgress != null)
                        OnProgress(fileName, 1f);
                    if (OnFinish != null)
                        OnFinish(fileName, true);
                }
            }
        }

        private void OnFailed(int timeout)
        {
            if(retryCount > 0)
            {
                // 当前同一个服务器重试
                retryCount--;
                UnityEngine.Debug.LogWarningFormat("SYNC RETRY  {0}", fileName);
                StartCoroutine(SyncCoroutine(timeout));
            }
            else if(serverCount > 0)
            {
                // 切换服务器
                serverCount--;
                UnityEngine.Debug.LogWarningFormat("SYNC SWITCH CDN {0} {1}", fileName, Global.cdnUrl2);
                retryCount = RETRY_COUNT;
                // Only the server changes; the save path and file name stay the same.
                fileUrl = System.IO.Path.Combine(Global.cdnUrl2, Global.cdnVer, Global.platform, fileName);
                StartCoroutine(SyncCoroutine(timeout));
            } 
            else
            {
                // 执行回调
                UnityEngine.Debug.LogWarningFormat("SYNC FAILED: {0}", fileName);
                Destroy(this);
                if (OnFinish != null)
                    OnFinish(fileName, false);
            }
        }

    }

}
