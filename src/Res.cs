/*
 * Keeps the client's resource manifest and works out where each listed file can be read from,
 * downloading what is missing. SyncManifest fetches a remote digest from status.txt and downloads
 * manifest.txt into the versioned persistent folder when that digest differs from the local one.
 * LoadManifest then fills localManifest from that copy or from the packaged manifest.
 * SyncAssetBundle and CheckGroups/SyncGroups mark each wanted FileInfo READY with a read path when
 * its manifest md5 matches the packaged manifest or a hashed persistent copy, and pass the rest to
 * SyncMore. Digests of persistent files are cached in '.md5' sidecar files, and CleanOldResource
 * deletes the folders of other versions on a background thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System.Security.Cryptography;

namespace Fish
{
    public class Res
    {
        /// <summary>
        /// A FileInfo starts at INIT after parsing and SyncMore sets it to SYNC while it downloads.
        /// It becomes READY once a local copy matching its md5 is found or verified, and a failed
        /// download puts it back to INIT.
        /// </summary>
        public const int FILE_STATE_INIT = 0;  // 文件状态:加载中
        public const int FILE_STATE_SYNC = 1;  // 文件状态:加载中
        public const int FILE_STATE_READY = 2;  // 文件状态: 加载完成 
        /// <summary>
        /// Manifest in use, keyed by relative file name. It stays null until LoadManifest runs, and
        /// SyncAssetBundle iterates it without a null check, so SyncManifest must have finished
        /// first.
        /// </summary>
        static private Dictionary<string, FileInfo> localManifest;
        /// <summary>
        /// Manifest packaged with the app, parsed lazily by AssetManifest. Its md5 values are what
        /// the StreamingAssets checks compare against.
        /// </summary>
        static private Dictionary<string, FileInfo> assetManifest;

        // 获取可读写目录下文件路径
        public static string GetPersistentFilePath(string fileName)
        {
            // Downloads and their '.md5' sidecars live under a folder named after Global.cdnVer,
            // so each resource version gets its own tree; CleanOldResource later removes the trees
            // of other versions.
            return System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, fileName);
        }

        // 获取只读目录下文件路径
        public static string GetStreamingAssetsFilePath(string fileName)
        {
            return System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
        }

        /// <summary>
        /// 同步资源清单
        /// </summary>
        public static void SyncManifest(Action<bool> OnFinish)
        {
            // 加载状态
            string timeTag = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            // The timestamp query parameter makes each request URL unique, so a cached status.txt
            // is not returned. The trimmed response body is compared with the digest of the local
            // manifest.txt.
            string statusUrl = System.IO.Path.Combine(Global.cdnUrl1, Global.cdnVer, Global.platform,
                                      "status.txt?t=" + timeTag);
            // Code 0 means a response arrived. The branches below treat -1 as a network error that
            // fails the sync, -2 as an HTTP error that falls back to the local manifest and still
            // reports success, and any other code as failure.
            Utils.HttpGet2(statusUrl, 5000, (int code, string response) =>
            {
                if (code == 0)
                {
                    UnityEngine.Debug.LogWarningFormat("sync status.txt return {0}", response);
                    // 解析服务器状态
                    string remoteMd5 = response.Trim();
                    // 本地状态
                    string md5 = FileMd5("manifest.txt");
                    UnityEngine.Debug.LogWarningFormat("check status.txt remote={0} local={1} ", remoteMd5, md5);
                    // A download happens only when the remote digest is non-empty, is not "0", and
                    // differs from the local one ignoring case. FileMd5 returns null when neither
                    // the persistent folder nor the packaged manifest knows manifest.txt, and then
                    // any real remote digest triggers the download.
                    if (remoteMd5.Length > 0 &&
                        !remoteMd5.Equals("0") &&
                        !string.Equals(md5, remoteMd5, StringComparison.OrdinalIgnoreCase))
                    {
                        UnityEngine.Debug.LogWarning("start to sync manifest.txt");
                        // An empty saveFileName keeps the same name, and 60 is the request timeout
                        // in seconds. The new file lands in the persistent version folder, where
                        // LoadManifest reads it.
                        SyncOne.Sync("manifest.txt", null, (string fileName, bool success) =>
                        {
                            UnityEngine.Debug.LogWarningFormat("sync manifest.txt return {0}", success);
                            if (success)
                            {
                                LoadManifest();
                                OnFinish?.Invoke(true);
                            }
                            else
                            {
                                OnFinish?.Invoke(false);
                            }
                        }, "", 60);
                        // Returning here keeps the up-to-date path below from also calling
                        // LoadManifest and OnFinish.
                        return;
                    }
                    UnityEngine.Debug.LogWarning("manifest.txt is update-to-date");
                    LoadManifest();
                    OnFinish?.Invoke(true);
                }
                else if(code == -1)
                {
                    UnityEngine.Debug.LogWarning("sync status.txt return NetworkError");
                    OnFinish?.Invoke(false);
                }
                else if (code == -2)
                {
                    UnityEngine.Debug.LogWarning("sync status.txt return HttpError");
                    LoadManifest(); // 读取本地
                    OnFinish?.Invoke(true);
                }
                else
                {
                    OnFinish?.Invoke(false);
                }
            });
        }

        private static void LoadManifest()
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer, "manifest.txt");
            // A downloaded manifest replaces the packaged one wholesale, with no merging. Every
            // entry is parsed fresh at INIT, so READY states set by earlier checks are dropped on
            // reload.
            if(File.Exists(path))
            {
                localManifest = ParseManifest(File.ReadAllText(path, Encoding.UTF8));
                return;
            }
            // Without a downloaded copy, the packaged manifest dictionary itself becomes
            // localManifest, so state changes made through one are seen through the other.
            localManifest = AssetManifest;
        }

        private static Dictionary<string, FileInfo> AssetManifest
        {
            get
            {
                 // Parsed on first use and then cached. A missing asset gives null bytes,
                 // ParseManifest then returns an empty dictionary, and that empty result is cached
                 // too.
                 if(assetManifest == null)
                {
                    string content = null;
                    byte[] bytes = Framework4Unity.Instance.sdkInterface.readAssetFile("manifest.txt");
                    if(bytes != null)
                        content = Encoding.UTF8.GetString(bytes);
                    assetManifest = ParseManifest(content);
                }
                return assetManifest;
            }
        }


        /// <summary>
        /// Reads a line-based format. A line with a single token names the group for the entries
        /// after it, and other lines are 'file size md5' separated by single spaces. Example: the
        /// lines 'ui' and 'ui/a.ab 1200 ABC' give key 'ui/a.ab' in group 'ui' with size 1200. A
        /// size that is not an integer, an entry with only two tokens, or a repeated file name
        /// throws, so one bad line aborts the whole parse. Entries before the first group line get
        /// a null group.
        /// </summary>
        static Dictionary<string, FileInfo> ParseManifest(string content)
        {
            Dictionary<string, FileInfo> dict = new Dictionary<string, FileInfo>();
            if(content != null && content.Length > 0)
            {
                string baseDir = System.IO.Path.Combine(Application.persistentDataPath, Global.cdnVer);
                string curGroup = null;
                // Removing '\r' lets files with Windows line endings parse the same way as '\n'
                // ones.
                string[] lines = content.Replace("\r", "").Split('\n');
                foreach (string line in lines)
                {
                    if(!string.IsNullOrWhiteSpace(line))
                    {
                        string[] arr = line.Split(' ');
                        if (arr.Length == 1)
                        {
                            curGroup = arr[0];
                        }
                        else
                        {
                            // Entries whose path would resolve outside the version folder, such as
                            // '../x' or an absolute path, are skipped with a warning instead of
                            // being added.
                            if (!IsInsideFolder(baseDir, arr[0]))
                            {
                                UnityEngine.Debug.LogWarningFormat("manifest entry ignored {0}", arr[0]);
                                continue;
                            }
                            FileInfo fileInfo = new FileInfo();
                            fileInfo.file = arr[0];
                            fileInfo.group = curGroup;
                            fileInfo.size = int.Parse(arr[1]);
                            fileInfo.md5 = arr[2];
                            fileInfo.state = FILE_STATE_INIT;   // 文件状态
                            fileInfo.path = null;
                            dict.Add(fileInfo.file, fileInfo);
                        }
                    }
                }
            }
            return dict;
        }

        private static bool IsInsideFolder(string baseDir, string fileName)
        {
            try
            {
                // Appending one separator after trimming makes the prefix test match whole folder
                // names, so a sibling such as '<base>2/x' does not pass as inside '<base>'.
                string root = System.IO.Path.GetFullPath(baseDir).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
                string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, fileName));
                return full.StartsWith(root, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                // Any path that GetFullPath rejects counts as outside.
                return false;
            }
        }

        /// <summary>
        /// 获取资源信息
        /// </summary>
        /// <param name="assetBundle"></param>
        /// <returns>需要下载的文件大小</returns>
        public static int SyncAssetBundle(Action<float> OnProgress, Action<bool> OnFinish, params string[] assetBundles)
        {
            // Names not found in localManifest are ignored. The inner scan compares each entry's
            // file, which equals its dictionary key, with the requested name and stops at the
            // first hit.
            int needSyncSize = 0;
            List<FileInfo> needSyncFiles = new List<FileInfo>();
            foreach (string assetBundle in assetBundles)
            {
                foreach (var kvp in localManifest)
                {
                    if (kvp.Value.file.Equals(assetBundle))
                    {
                        // 1.1 匹配到资源文件
                        FileInfo assetBundleInfo = kvp.Value;
                        // 1.2 发现匹配项已经下载过，则跳过 
                        if (assetBundleInfo.state == FILE_STATE_READY)
                            break;
                        // 1.3 查询StreamingAssets 如果命中，则走固有资源
                        if (string.Equals(assetBundleInfo.md5, GetFileMD5FromStreamingAssets(assetBundleInfo.file), StringComparison.OrdinalIgnoreCase))
                        {
                            // The StreamingAssets test compares against the md5 listed in the
                            // packaged manifest, not a hash of the packaged file. Because it comes
                            // before the persistent check, an unchanged packaged file is read from
                            // the app without hashing anything on disk.
                            assetBundleInfo.state = FILE_STATE_READY;
                            assetBundleInfo.path = GetStreamingAssetsFilePath(assetBundleInfo.file);
                            break;
                        }
                        // 1.5 如果命中更新目录，则更新文件
                        if (string.Equals(assetBundleInfo.md5, GetFileMD5FromPersistentDataPath(assetBundleInfo.file), StringComparison.OrdinalIgnoreCase))
                        {
                            // Reaching this test hashes the persistent copy if no sidecar exists,
                            // which reads the whole file once. A missing file yields an empty
                            // digest and fails the match.
                            assetBundleInfo.state = FILE_STATE_READY;
                            assetBundleInfo.path = GetPersistentFilePath(assetBundleInfo.file);
                            break;
                        }
                        // 1.4 以上都未命中，需要检查更新
                        assetBundleInfo.path = null;
                        // Queued files add their manifest size, so the return value is the number
                        // of bytes still to download. A name listed twice in assetBundles is
                        // counted twice here, while SyncMore starts it only once.
                        needSyncSize += assetBundleInfo.size;
                        needSyncFiles?.Add(kvp.Value);
                        break;
                    }
                }
            }
            if (needSyncSize > 0)
            {
                SyncMore.Sync(needSyncFiles.ToArray(), OnProgress, OnFinish);
            }
            else
            {
                // When nothing needs downloading, OnFinish(true) runs synchronously before this
                // method returns.
                OnFinish?.Invoke(true);
            }
            return needSyncSize;
        }

        /// <summary>
        /// As SyncAssetBundle, this compares md5 in either letter case; a ready file is skipped
        /// before any group test, and a file with no group is in none.
        /// </summary>
        public static int CheckGroups(List<FileInfo> fileList, params string[] groupNames)
        {
            int sizeNeedSync = 0;
            // Returns 0 when no manifest has been loaded yet, leaving fileList untouched.
            if (localManifest == null)
                return 0;
            // 需要资源以磁盘为准，所以要去命中安装包和更新目录去验证资源
            foreach (var KVP in localManifest)
            {
                FileInfo fileInfo = KVP.Value;
                if (fileInfo.state == FILE_STATE_READY)
                    continue;
                foreach (string groupName in groupNames)
                {
                    if (groupName.Equals(KVP.Value.group))
                    {
                        // 查询StreamingAssets 如果命中，则走固有资源
                        if (fileInfo.md5.Equals(GetFileMD5FromStreamingAssets(fileInfo.file), StringComparison.OrdinalIgnoreCase))
                        {
                            fileInfo.state = FILE_STATE_READY;
                            fileInfo.path = GetStreamingAssetsFilePath(fileInfo.file);
                            // This continue moves to the next group name, not to the next file.
                            // With distinct group names, the file cannot match any of the
                            // remaining ones.
                            continue;
                        }
                        // 如果命中更新目录，则更新文件
                        if (fileInfo.md5.Equals(GetFileMD5FromPersistentDataPath(fileInfo.file), StringComparison.OrdinalIgnoreCase))
                        {
                            fileInfo.state = FILE_STATE_READY;
                            fileInfo.path = GetPersistentFilePath(fileInfo.file);
                            continue;
                        }
                        // 以上都未命中，需要检查更新
                        fileInfo.path = null;
                        sizeNeedSync += fileInfo.size;
                        // fileList may be null when only the size is wanted. Example: with groups
                        // 'a' and 'b', a file of size 100 in 'b' that is not ready and found
                        // nowhere adds 100 and is appended once.
                        fileList?.Add(KVP.Value);
                    }
                }
            }
            return sizeNeedSync;
        }

        public static int SyncGroups(Action<float> OnProgress, Action<bool> OnFinish, params string[] groupNames)
        {
            List<FileInfo> needSyncFiles = new List<FileInfo>();
            int needSyncSize = CheckGroups(needSyncFiles, groupNames);
            // A size of 0 covers both the nothing-to-fetch case and the no-manifest-loaded case.
            // In either case OnFinish(true) runs before the method returns.
            if (needSyncSize > 0)
            {
                UnityEngine.Debug.LogWarningFormat("start to sync groups {0}", String.Join(",", groupNames));
                SyncMore.Sync(needSyncFiles.ToArray(), OnProgress, OnFinish);
                return needSyncSize;
            }
            UnityEngine.Debug.LogWarningFormat("sync groups pass {0}", String.Join(",", groupNames));
            if(OnFinish != null)
                OnFinish(true);
            return 0;
        }

        private static string FileMd5(string fileName)
        {
            // The persistent copy's digest wins. An empty result, meaning no readable persistent
            // file, falls back to the md5 recorded in the packaged manifest, which is null when
            // the file is not listed there.
            string md5 = GetFileMD5FromPersistentDataPath(fileName);
            if (md5.Length == 0)
            {
                md5 = GetFileMD5FromStreamingAssets(fileName);
            }
            return md5;
        }

        public static string GetFileMD5FromPersistentDataPath(string fileName)
        {
            string md5File = GetPersistentFilePath(fileName + ".md5");
            // A sidecar is taken as is and never checked against the file, so it has to be
            // rewritten whenever the file changes. SyncMore does this through
            // UpdateMD5ForPersistentDataPath after each download.
            if (File.Exists(md5File))
            {
                return File.ReadAllText(md5File, Encoding.UTF8);
            }
            return UpdateMD5ForPersistentDataPath(fileName);
        }

        /// <summary>
        /// Hashes the whole persistent file with MD5 and writes the result to the sidecar. The
        /// digest is 32 uppercase hex characters from 'X2', so callers compare it ignoring case. A
        /// missing or unreadable file, or a failed sidecar write, returns an empty string.
        /// </summary>
        public static string UpdateMD5ForPersistentDataPath(string fileName)
        {
            string md5File = GetPersistentFilePath(fileName + ".md5");
            string path = GetPersistentFilePath(fileName);
            try
            {
                byte[] data;
                using (FileStream file = File.OpenRead(path))
                {
                    data = MD5.Create().ComputeHash(file);
                }
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    builder.Append(data[i].ToString("X2"));
                }
                string fileMD5 = builder.ToString();
                File.WriteAllText(md5File, fileMD5);
                return fileMD5;
            }
            catch (System.Exception)
            {

                return "";
            }
        }

        /// <summary>
        /// 从Streaming文件夹取文件md5
        /// </summary>
        public static string GetFileMD5FromStreamingAssets(string fileName)
        {
            FileInfo info = null;
            // Looks up the packaged manifest, not the files in StreamingAssets, and returns null
            // for a file that is not listed there.
            if (AssetManifest.TryGetValue(fileName, out info))
            {
                return info.md5;
            }
            return null;
        }

        /// <summary>
        /// 清理老旧资源
        /// 启动后调用，一次性执行，没有线程安全
        /// </summary>
        public static void CleanOldResource()
        {
            // The engine's path is read here, on the main thread; the thread may not read it.
            cleanRoot = Application.persistentDataPath;
            // The deletions run on a separate thread, so the caller is not blocked while version
            // folders are removed.
            var t = new Thread(CleanThread);
            t.Start();
        }
        static private void CleanThread()
        {
            for (int i = 0; i < Global.oldVersions.Length; i++)
            {
                string ver = Global.oldVersions[i];
                // Every listed old version except the current Global.cdnVer is deleted. An
                // exception for one version is logged, and the loop goes on with the next.
                if (ver != Global.cdnVer)
                {
                    try
                    {
                        CleanResource(ver);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogWarningFormat("clean old resources eception {0} {1}", ver, e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Set by CleanOldResource before the thread starts, so CleanResource uses a path captured
        /// on the main thread.
        /// </summary>
        static private string cleanRoot;

        static private void CleanResource(string ver)
        {
            string cleanDir = System.IO.Path.Combine(cleanRoot, ver);
            if (Directory.Exists(cleanDir))
            {
                // The recursive delete removes the whole version folder, including downloaded
                // files and their sidecars.
                Directory.Delete(cleanDir, true);
            }
        }

        // 文件信息
        public class FileInfo
        {
            public string file;  // 相对路径
            public string group; // 群组
            public int size;     // 大小
            public string md5;  // md5
            public string path; // 绝对路径(用于读)
            /// <summary>
            /// Holds one of the FILE_STATE_ constants. path is set together with READY and cleared
            /// to null when a file is queued for download.
            /// </summary>
            public int state;    // 资源状态
        }
    }
}
