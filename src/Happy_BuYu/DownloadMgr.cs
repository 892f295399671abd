/*
 * Brings a list of resource modules up to date by comparing each module's remote .crc manifest
 * with the copy on disk and downloading only files that changed or are missing. StartLoad stores
 * the caller's callbacks and module names, reads the cached module digests and starts ChceckLoad,
 * which runs three phases in order. CheckLoadConf fetches manifests and keeps modules whose digest
 * differs, CheckUpdateFiles builds each module's list of files to fetch and their byte total, and
 * LoadModulePreLoadFiles downloads them with up to 16 requests per module. Shared counters such as
 * totalFileCount, totalBytes and loadedBytes feed the progress text, and isError, set after a file
 * fails every retry, suppresses the completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Common.Util;

namespace Happy_BuYu
{
    public class DownloadMgr : MonoSingleton<DownloadMgr>
    {
        List<FileResInfo> fileResInfos = new List<FileResInfo>();
        List<ModuleResInfo> moduleResInfos = new List<ModuleResInfo>();

        /// <summary>
        /// Maps a module name to the MD5 of its manifest text, loaded from the local "module" file;
        /// a module whose remote manifest hashes to the same value is skipped entirely.
        /// </summary>
        Dictionary<string, string> cacheModuleMD5Key = new Dictionary<string, string>();
        /// <summary>
        /// Number of attempts per file in LoadSingleFile, with a one-second wait between failed
        /// tries.
        /// </summary>
        int retryCount = 5;
        List<string> preloadList = new List<string>();

        InstallerEventDelegate.LoadProgress loadProgressCallback;
        InstallerEventDelegate.LoadCompeted loadCompetedCallback;
        string[] moduleNamesArray;

        void CallLoadProgress(float percent, string tips)
        {
            if(loadProgressCallback != null)
            {
                loadProgressCallback(percent, tips);
            }
        }

        void CallLoadCompleted()
        {
            if (loadCompetedCallback != null)
            {
                loadCompetedCallback();
            }
        }

        public void StopLoad()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Stores the list as an array for the coroutines; a null or empty list completes at once
        /// without touching the network or disk.
        /// </summary>
        public void StartLoad(List<string> moduleNamesArray, InstallerEventDelegate.LoadProgress loadProgress, InstallerEventDelegate.LoadCompeted loadCompeted)
        {
            loadProgressCallback = loadProgress;
            loadCompetedCallback = loadCompeted;
            this.moduleNamesArray = moduleNamesArray?.ToArray();

            if (moduleNamesArray == null || moduleNamesArray.Count == 0)
            {
                CallLoadCompleted( );
                return;
            }

            remoteRoot = Global.GetRemoteUpdateURL() + "/package/";
            resRoot = Global.GetReourceRoot() + "/Catchfish_Data/bundle/data/";

            ReadLocalModuleKey();

            // The roots and cached digests must be set before this coroutine starts, since every
            // phase builds paths from them.
            StartCoroutine(ChceckLoad());
        }

        /// <summary>
        /// Each line is expected as "name|md5"; lines with fewer than two fields are ignored, and a
        /// repeated name keeps the last value.
        /// </summary>
        void ReadLocalModuleKey()
        {
            var confPathName = $"{resRoot}module";
            if (File.Exists(confPathName))
            {
                var txt = File.ReadAllLines(confPathName);
                foreach (var line in txt)
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        string[] items = line.Split('|');
                        if (items != null && items.Length > 1)
                        {
                            cacheModuleMD5Key[items[0]] = items[1]; // 名字 md5
                        }
                    }
                }
            }
        }

        string resRoot;
        string remoteRoot;
        int totalFileCount;
        int currentCheckedCount;
        ulong totalBytes;
        ulong preloadFileTotalBytes;
        ulong loadedBytes;
        bool isError = false;
        bool isErrorStop = false;

        /// <summary>
        /// The phases run strictly in sequence because each reads what the previous one filled in;
        /// completion is reported unless isError was set, including when a phase stopped early on
        /// Global.isQuitApp.
        /// </summary>
        IEnumerator ChceckLoad()
        {
            yield return CheckLoadConf();

            yield return CheckUpdateFiles();

            yield return LoadModulePreLoadFiles();

            if (isError)
            {
                yield break;
            }    
            CallLoadCompleted();
        }

        IEnumerator CheckLoadConf()
        {
            Dictionary<string, bool> loadInfoDict = new Dictionary<string, bool>();

            int infoCount = moduleNamesArray.Length;
            CallLoadProgress(0, string.Format("获取资源网络配置中(0/{0})", infoCount));

            moduleResInfos.Clear();
            for (int i = 0; i < infoCount; ++i)
            {
                if(Global.isQuitApp)
                {
                    yield break;
                }
                CallLoadProgress((i + 1f) / infoCount, string.Format("获取资源网络配置中({0}/{1})", i+1, infoCount));

                var moduleName = moduleNamesArray[i];
                // A name listed twice is fetched once, but only after a successful request, since
                // a failed one continues before the name is recorded.
                if (!loadInfoDict.ContainsKey(moduleName))
                {
                    ModuleResInfo info = new ModuleResInfo();
                    info.moduleName = moduleName;
                    info.fileName = moduleName + ".crc";
                    info.remoteRoot = remoteRoot + moduleName + "/";
                    info.localRoot = resRoot + moduleName + "/";

                    using (UnityWebRequest request = UnityWebRequest.Get(remoteRoot + info.fileName))
                    {
                        yield return request.SendWebRequest();

                        // Each manifest line counts toward totalFileCount, so the later progress
                        // ratio currentCheckedCount / totalFileCount spans all fetched modules.
                        if (request.isDone && !request.isHttpError && string.IsNullOrEmpty(request.error))
                        {
                            info.remoteConfText = request.downloadHandler.text;
                            info.remoteLines = info.remoteConfText.Split('\n');
                            info.MD5 = MD5Util.GetMD5String(info.remoteConfText);
                            info.totalFileCount = info.remoteLines.Length;
                            totalFileCount += info.totalFileCount;
                        }
                        else
                        {
                            Debug.Log("资源crc未找到：" + (remoteRoot + info.fileName));
                            // A module whose manifest cannot be fetched is left out of the update
                            // without raising isError.
                            continue;
                        }
                    }
                    loadInfoDict[moduleName] = true;

                    // Example: a cached "fish|abc" and a remote manifest hashing to "abc" leave
                    // module fish out of moduleResInfos; any other hash, or no cached entry,
                    // queues the module along with its local manifest text, if that file exists.
                    if (string.IsNullOrEmpty(info.MD5) || !cacheModuleMD5Key.ContainsKey(moduleName) || cacheModuleMD5Key[moduleName] != info.MD5)
                    {
                        string localFile = resRoot + info.fileName;
                        if (File.Exists(localFile))
                        {
                            info.localConfText = File.ReadAllText(localFile);
                        }
                        info.localConfFile = localFile;
                        moduleResInfos.Add(info);
                        yield return null;
                    }
                }
            }
        }

        IEnumerator CheckUpdateFiles()
        {
            CallLoadProgress(0, string.Format("本地资源校对中 (0/{0})", totalFileCount));
            yield return null;
            Debug.Log("totalBytes " + totalBytes);

            for (int i = 0; i < moduleResInfos.Count; ++i)
            {
                if (Global.isQuitApp)
                {
                    yield break;
                }

                var info = moduleResInfos[i];
                // Per-module byte totals are only known after CheckLoadInfoFiles, so totalBytes
                // and preloadFileTotalBytes are summed here module by module.
                yield return CheckLoadInfoFiles(info);
                totalBytes += info.totalBytes;
                preloadFileTotalBytes += info.preloadFileTotalBytes;
            }
        }

        IEnumerator CheckLoadInfoFiles(ModuleResInfo moduleResInfo)
        {
            string[] remoteFileLines = moduleResInfo.remoteLines;
            // An empty local manifest splits into one empty string, which matches no remote entry,
            // so every file is queued.
            string[] localFileLines = moduleResInfo.localConfText.Split('\n');
            Dictionary<string, bool> localFileDict = new Dictionary<string, bool>();
            for (int j = 0; j < localFileLines.Length; ++j)
            {
                string strLine = localFileLines[j];
                localFileDict[strLine] = true;
            }

            StringBuilder localStr = new StringBuilder(moduleResInfo.remoteConfText.Length);
            int checkIndex = 1;
            for (int j = 0; j < remoteFileLines.Length; ++j)
            {
                if(Global.isQuitApp)
                {
                    yield break;
                }

                string line = remoteFileLines[j];
                currentCheckedCount+=1;
                if (string.IsNullOrWhiteSpace( line))
                {
                    continue;
                }

                string[] items = line.Split('|');
                // Paths that would resolve outside the module folder, for example through "..",
                // are logged and are neither kept nor downloaded.
                if (!IsInsideFolder(moduleResInfo.localRoot, items[0]))
                {
                    Debug.Log("资源路径无效：" + items[0]);
                    continue;
                }
                if (localFileDict.ContainsKey(line))
                {
                    checkIndex++;
                    if (File.Exists(moduleResInfo.localRoot + items[0]))// 资源发生了删除
                    {
                        localStr.Append(line);
                        localStr.Append("\n");
                        continue;
                    }
                }

                FileResInfo file = new FileResInfo();
                file.moduleResInfo = moduleResInfo;
                file.line = line;
                file.path = items[0];
                file.crc = items[1];
                // Each line is read as path|crc|size; the size is added to the module's byte
                // total, which is used for progress and remaining time.
                file.size = ulong.Parse(items[2]);
                moduleResInfo.fileResInfos.Add(file);
                moduleResInfo.totalBytes += file.size;

                if (checkIndex % 16 == 0)
                {
                    yield return null;
                }

                CallLoadProgress((currentCheckedCount + 0f) / totalFileCount, string.Format("本地资源校对中 ({0}/{1})",currentCheckedCount, totalFileCount));
            }

            // localStr starts with only the files already present and grows in LoadSingleFile as
            // downloads succeed.
            moduleResInfo.localStr = localStr;
        }

        /// <summary>
        /// Example: root "/res/fish/" and "../cfg.txt" resolve to "/res/cfg.txt", which does not
        /// start with "/res/fish/", so the result is false. The trailing separator keeps a sibling
        /// such as "/res/fish2" from passing the prefix test, and any exception from path
        /// resolution counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string root, string relativePath)
        {
            try
            {
                string rootFull = Path.GetFullPath(root);
                if (!rootFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !rootFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    rootFull += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(root + "/" + relativePath);
                return full.StartsWith(rootFull, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        IEnumerator LoadModulePreLoadFiles()
        {
            string totalSizeStr = Framework.Util.MathUtil.ByteToString(totalBytes);
            CallLoadProgress(0f, "核心资源下载：0MB/" + totalSizeStr + "  速度：0MB/s");
            for (int i = 0; i < moduleResInfos.Count; ++i)
            {
                if(Global.isQuitApp)
                {
                    yield break;
                }    

                var info = moduleResInfos[i];
                // A module's manifest is written only after all its files have finished, and a
                // failure stops the remaining modules.
                yield return LoadSingModuleFiles(info);

                if (isError)
                {
                    yield break;
                }

                info.WriteSaveConf();
            }
            CallLoadProgress(1f, "核心资源下载完成");
        }

        /// <summary>
        /// Starts at most one download per frame until the module has 16 in flight, and loops until
        /// every file has reported completion, which LoadSingleFile does on success or on its last
        /// failed attempt.
        /// </summary>
        IEnumerator LoadSingModuleFiles(ModuleResInfo moduleResInfo, bool bPreLoadFile = false)
        {
            int parallelCount = 16;
            int loadIndex = 0;
            var files = bPreLoadFile? moduleResInfo.preloadFileResInfos : moduleResInfo.fileResInfos;
            int fileCount = files.Count;
            moduleResInfo.willLoadTotal = files.Count;
            moduleResInfo.completedCount = 0;
            float timestamp = Time.realtimeSinceStartup;
            ulong downloadBytesSize = 0;
            ulong downloadSpeed = 0;
            // Progress is measured against the total of all modules, not just this one, because
            // loadedBytes also accumulates across modules.
            ulong totalBytes = this.totalBytes;
            if(bPreLoadFile)
            {
                totalBytes = this.preloadFileTotalBytes;
            }
            string totalSizeStr = Framework.Util.MathUtil.ByteToString(totalBytes);
            Debug.Log("下载资源总大小：" + totalSizeStr);
            while (moduleResInfo.completedCount < moduleResInfo.willLoadTotal)
            {
                if (loadIndex < fileCount && moduleResInfo.parallelCount < parallelCount)
                {
                    StartCoroutine(LoadSingleFile(files[loadIndex++]));
                    if(isError)
                    {
                        break;
                    }
                }

                // The bytes shown are those of finished files plus the partial count of every
                // request still listed in the shared fileResInfos list.
                ulong bytes = loadedBytes;
                foreach (FileResInfo fileInfo in fileResInfos)
                {
                    if (fileInfo.request != null && string.IsNullOrEmpty(fileInfo.request.error))
                    {
                        bytes += fileInfo.request.downloadedBytes;
                    }
                }

                // The speed is re-sampled at most once per second, as bytes gained divided by
                // elapsed seconds; for example, 3 MB more after 1.5 s gives 2 MB/s.
                if (Time.realtimeSinceStartup - timestamp >= 1f || downloadBytesSize == 0)
                {
                    // The first sample, taken within a frame of the start, and one after a failed
                    // try has dropped its bytes give no speed.
                    downloadSpeed = downloadBytesSize == 0 || bytes < downloadBytesSize ? 0 : (ulong)((bytes - downloadBytesSize) / (Time.realtimeSinceStartup - timestamp));
                    timestamp = Time.realtimeSinceStartup;
                    downloadBytesSize = bytes;
                }

                if (totalBytes != 0)
                {
                    string downloadBytes = Framework.Util.MathUtil.ByteToString(downloadBytesSize);
                    string downloadSpeedStr = Framework.Util.MathUtil.ByteToString(downloadSpeed);
                    // Remaining seconds divide the bytes not yet counted by the current speed, and
                    // zero speed shows 0 instead of dividing by zero; for example, 10 MB left at 2
                    // MB/s shows 5 s.
                    ulong leftTime = downloadSpeed == 0 ? 0 : (totalBytes - downloadBytesSize) / downloadSpeed;
                    string str;
                    if (bPreLoadFile)
                    {
                        str = $"核心资源下载：{downloadBytes}/{totalSizeStr}  速度：{downloadSpeedStr}/s  剩余时间：{leftTime}s";
                    }
                    else
                    {
                        str = $"完整资源下载：{downloadBytes}/{totalSizeStr}  速度：{downloadSpeedStr}/s  剩余时间：{leftTime}s";
                    }
                    CallLoadProgress((float)bytes / totalBytes, str);
                }

                yield return null;
            }
        }

        IEnumerator LoadSingleFile(FileResInfo info)
        {

            // The remote name is the manifest path with spaces encoded and the crc appended, e.g.
            // "ui/a b.png" with crc "1f" requests "ui/a%20b.png_1f"; the response is written
            // straight to the local path.
            string url = info.moduleResInfo.remoteRoot + info.path.Replace(" ", "%20") + "_" + info.crc;

            string newFilePath = info.moduleResInfo.localRoot + "/" + info.path;

            for (int i = 0; i < retryCount; ++i)
            {
                if(Global.isQuitApp)
                {
                    yield break;
                }    
                using (UnityWebRequest request = UnityWebRequest.Get(url))
                {
                    request.downloadHandler = new DownloadHandlerFile(newFilePath);
                    info.request = request;
                    // The request is listed in the shared fileResInfos for live byte counting and
                    // counts against the module's parallel limit until it returns.
                    info.moduleResInfo.parallelCount += 1;
                    fileResInfos.Add(info);
                    yield return request.SendWebRequest();

                    // completedCount rises once per file, either on success or on the final failed
                    // try, so the loop in LoadSingModuleFiles can end even when a file fails.
                    info.moduleResInfo.completedCount += (string.IsNullOrEmpty(request.error) || i == retryCount - 1) ? 1 : 0;
                    info.moduleResInfo.parallelCount -= 1;

                    if (!string.IsNullOrEmpty(request.error))
                    {
                        fileResInfos.Remove(info);
                        isErrorStop = true;
                        Debug.Log(string.Format("下载失败({0}次)->" , i) + url);
                        if (i == retryCount - 1)
                        {
                            isError = true;
                            // Only the last failure sets isError and shows the alert; choosing YES
                            // opens customer service and quits the app.
                            AlertPanel.Show("文件下载失败，请检查网络或联系客服", (type) =>
                            {
                                if (type == AlertPanel.YES)
                                {
                                    Global.OpenCustomerServiceAgent();
                                    Application.Quit();
                                }
                            });
                            break;
                        }
                        else
                        {
                            yield return new WaitForSeconds(1f);
                            continue;
                        }
                    }
                    else
                    {
                        if (request.isDone && string.IsNullOrEmpty(request.error) && File.Exists(newFilePath))
                        {
                            // Only files confirmed on disk join the rewritten manifest, and it is
                            // saved every 8 completions so an interrupted run keeps what finished;
                            // for example, completions 8 and 16 trigger a write.
                            info.moduleResInfo.localStr.Append(info.line + "\n");
                            if (info.moduleResInfo.completedCount % 8 == 0)
                            {
                                info.moduleResInfo.WriteSaveConf();
                            }
                        }
                        fileResInfos.Remove(info);
                        // The finished file moves from the in-flight sum to loadedBytes, so the
                        // displayed total does not count it twice.
                        loadedBytes += info.size;
                        request.Dispose();
                    }
                }
                break;
            }
        }

        private class ModuleResInfo
        {
            public string moduleName;
            public string fileName;
            public string remoteRoot;
            public string localRoot;
            public string remoteConfText = "";
            public string localConfText = "";
            public string localConfFile = "";
            public string[] remoteLines = new string[0];
            public string MD5 = "";
            public int totalFileCount;
            public ulong totalBytes;
            public ulong preloadFileTotalBytes;
            public ulong loadBytes;
            public List<FileResInfo> fileResInfos = new List<FileResInfo>();
            public List<FileResInfo> preloadFileResInfos = new List<FileResInfo>();
            public int willLoadTotal;
            public int competedErrorCount;
            public int completedCount;
            public int parallelCount;
            public bool completed;

            public StringBuilder localStr;

            /// <summary>
            /// Writes the full remote manifest once the module is marked completed with no errors;
            /// otherwise writes the manifest built from files known to be present.
            /// </summary>
            public void WriteSaveConf()
            {
                if (completed && competedErrorCount == 0)
                {
                    File.WriteAllText(localConfFile, remoteConfText);
                }
                else
                {
                    File.WriteAllText(localConfFile, localStr.ToString());
                }
            }
        }

        private class FileResInfo
        {
            public ModuleResInfo moduleResInfo;
            public UnityWebRequest request;
            public string line;
            public string path;
            public string crc;
            public ulong size;
        }
    }
    public class WillLoadRemoteFileInfo
    {
        public string localFile;
        public string remoteFile;

        public WillLoadRemoteFileInfo(string localFile, string remoteFile)
        {
            this.localFile = localFile;
            this.remoteFile = remoteFile;
        }
    }

}
