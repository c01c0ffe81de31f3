/*
 * Downloads a batch of FileInfo entries through SyncOne, keeping at most five downloads in flight
 * and queueing the rest. Sync adds each instance as a component to Global's object. The instance
 * averages progress across its files and checks every finished file by rehashing it against the
 * manifest md5. When the last file is done, it destroys itself and calls OnFinish once, with true
 * only if every file passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Fish
{
    /**
    * 批量下载文件
    * 批量下载文件，成功或者失败，均回调一次
    */

    public class SyncMore : MonoBehaviour
    {
        private static int MAX_CONCURRENCY = 5;
        private List<string> pendingList = new List<string>();
        private Dictionary<string, Res.FileInfo> fileHashSet = new Dictionary<string, Res.FileInfo>();
        private Dictionary<string, float> fileProgress = new Dictionary<string, float>();
        private Action<float> OnProgress;
        private Action<bool> OnFinish;
        private List<string> failedFiles = new List<string>(); 

        private float totalProgress;

        public static void Sync(Res.FileInfo[] fileInfos, Action<float> OnProgress = null, Action<bool> OnFinish = null)
        {
            SyncMore syncMore = Global.inst.gameObject.AddComponent<SyncMore>();
            syncMore.OnProgress = OnProgress;
            syncMore.OnFinish = OnFinish;
            int syncingCount = 0;
            // 开始同步
            foreach (Res.FileInfo fileInfo in fileInfos)
            {
                string fileName = fileInfo.file;
                // 忽略已经下载过的文件
                if (fileInfo.state == Res.FILE_STATE_READY)
                    continue;
                // 忽略已经开始同步的文件
                if (fileInfo.state != Res.FILE_STATE_INIT)
                    continue;
                // A file name repeated within this batch is started only once.
                if (syncMore.fileHashSet.ContainsKey(fileName))
                    continue;
                // Marking SYNC keeps other batches from starting the same entry while this one
                // handles it.
                fileInfo.state = Res.FILE_STATE_SYNC;
                syncMore.fileHashSet.Add(fileName, fileInfo);
                syncMore.fileProgress.Add(fileName, 0f);
                if (syncingCount < MAX_CONCURRENCY)
                {
                    SyncOne.Sync(fileName, syncMore._OnProgress, syncMore._OnFinish);
                    syncingCount++;
                }
                else
                {
                    syncMore.pendingList.Add(fileName);
                }
            }
            // If every entry was skipped there is nothing to download, and OnFinish reports false
            // at once.
            if(syncMore.fileHashSet.Count == 0)
            {
                if (OnFinish != null)
                    OnFinish(false);
            }
        }

        private void _OnProgress(string fileName, float progress)
        {
            if(fileProgress.ContainsKey(fileName))
                fileProgress[fileName] = progress;
            totalProgress = 0f;
            foreach (float p in fileProgress.Values)
            {
                totalProgress += p;
            }
            // Finished files keep their last value of 1 in fileProgress, so the total is the mean
            // over the whole batch. With four files at 1, 0.5, 0 and 0 it is 0.375.
            totalProgress /= fileProgress.Count;
            if (OnProgress != null)
                OnProgress(totalProgress);
        }
        private void _OnFinish(string fileName, bool success)
        {
            Res.FileInfo fileInfo = fileHashSet[fileName];
            fileHashSet.Remove(fileName);
            // A download counts only if the fresh hash of the saved file matches the manifest md5
            // in either letter case. Computing that hash also rewrites the file's sidecar.
            if (success && string.Equals(fileInfo.md5, Res.UpdateMD5ForPersistentDataPath(fileName), StringComparison.OrdinalIgnoreCase))
            {
                fileInfo.state = Res.FILE_STATE_READY;
                fileInfo.path = Res.GetPersistentFilePath(fileName);
                Asset.Release(fileName);
            }
            else
            {
                UnityEngine.Debug.LogWarningFormat("sync failed success={0} md5={1} file={2} ",
                        success, fileInfo.md5, fileName);
                // Going back to INIT lets a later sync call try this file again.
                fileInfo.state = Res.FILE_STATE_INIT;
                failedFiles.Add(fileName);
            }
            if (pendingList.Count > 0)
            {
                // 继续同步
                string nextFileName = pendingList[0];
                pendingList.RemoveAt(0);
                SyncOne.Sync(nextFileName, _OnProgress, _OnFinish);
            }
            else
            {
                // Queued names stay in fileHashSet until they finish, so the count reaches zero
                // only after the last download of the batch returns.
                if (fileHashSet.Count == 0)
                {
                    // 批量下载完毕， 销毁自己
                    Destroy(this);
                    if (OnFinish != null)
                        OnFinish(failedFiles.Count == 0);
                }
            }
        }

    }
}
