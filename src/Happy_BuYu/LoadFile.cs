/*
 * Downloads one file from a URL straight to a path on disk as a coroutine that the caller must
 * iterate, for example with StartCoroutine. When no size is passed, a HEAD request first reads
 * Content-Length; the GET then gets up to five attempts, polling once per frame. Progress, speed
 * and remaining time go into static fields and into the stored progress callback through
 * UpdateDownloadInfo. Every field is static, so all calls share the same callbacks, counters and
 * isLoadError flag, and each call to Load resets them.
 */
using Framework.Util;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Happy_BuYu
{
    public class LoadFile
    {
        /// <summary>
        /// Each call to Load replaces these, so progress and errors are reported to whoever started
        /// the most recent download.
        /// </summary>
        private static InstallerEventDelegate.LoadProgress loadProgressCallback;
        private static InstallerEventDelegate.LoadError loadErrorCallback;
        public static float downloadProgress = 1;
        public static ulong downloadedBytes = 1;
        public static ulong lastDownloadBytes = 1;
        public static string downloadSpeed = "0MB";
        public static string planDownloadTime = "";
        public static long totalLength = 1;
        public static string totalStr = "";

        /// <summary>
        /// Load sets this when the HEAD request fails, when the size is zero, or when the last
        /// attempt fails. It is left false when the app quits mid-download. The HEAD failures set
        /// it without calling the error callback.
        /// </summary>
        public static bool isLoadError = false;
        public static IEnumerator Load(string url, string saveFilePath, InstallerEventDelegate.LoadProgress loadProgress,
            InstallerEventDelegate.LoadError loadError, long fileTotalSize = 0)
        {
            loadProgressCallback = loadProgress;
            loadErrorCallback = loadError;
            isLoadError = false;


            // Seconds since the Unix epoch, appended to URLs without a query so that each call
            // requests a different URL.
            double timestamp = (DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;

            string orgUrl = url;
            //服务器文件有问题时可以用这个做一次强制更新

            if (url.Contains("?"))
            {
                // The HEAD request goes to the URL without its query, while a URL that already had
                // a query is downloaded unchanged and gets no timestamp.
                orgUrl = url.Substring(0, url.IndexOf("?"));
            }
            else
            {
                url = url + "?v" + timestamp.ToString();
            }

            Debug.Log("LoadFile->Load-> url=" + url);

            lastDownloadBytes = 0;
            downloadProgress = 0;
            downloadedBytes = 0;
            downloadSpeed = "0MB";
            planDownloadTime = "";
            totalLength = fileTotalSize;
            // A caller-supplied size skips the HEAD request; zero means the size must be learned
            // from the server.
            if (fileTotalSize == 0)
            {
                UnityWebRequest headRequest = UnityWebRequest.Head(orgUrl);
                yield return headRequest.SendWebRequest();

                if (!string.IsNullOrEmpty(headRequest.error))
                {
                    headRequest.Dispose();
                    isLoadError = true;
                    yield break;
                }

                // A missing or unreadable Content-Length header leaves the length at zero, which is
                // treated as an error.
                long.TryParse(headRequest.GetResponseHeader("Content-Length"), out totalLength);
                headRequest.Dispose();
                if (totalLength == 0L)
                {
                    isLoadError = true;
                    yield break;
                }
            }

            // Formatted once here and reused in every progress tip.
            totalStr = MathUtil.ByteToString((ulong)totalLength);
            UnityWebRequest request = null;
            int retryCount = 5;

            // Attempts run from 1 to 5; a failed attempt before the fifth moves on with continue,
            // and the finally block disposes that attempt's request on every exit path.
            for (int i = 1; i <= retryCount; i++)
            {
                try
                {
                    request = UnityWebRequest.Get(url);
                    // Each attempt fetches the file from its start again.
                    lastDownloadBytes = 0;

                    long remoteLength = 0;

                    // Since remoteLength is zero, this branch runs whenever totalLength is
                    // positive, and the Range header then asks for the file from byte 0.
                    if (remoteLength < totalLength)
                    {
                        //剩余的文件总大小
                        totalLength -= remoteLength;
                        // The handler writes the response body directly to saveFilePath rather
                        // than holding it in memory.
                        request.downloadHandler = new DownloadHandlerFile(saveFilePath);

                        if (remoteLength < totalLength)
                        {
                            request.SetRequestHeader("Range", "bytes=" + remoteLength + "-");
                        }
                        // Not yielded on, so the loop below can poll the request once per frame
                        // and report progress while it runs.
                        request.SendWebRequest();

                        bool isQuit = false;
                        while (true)
                        {
                            // Quitting stops the download without the error callback and with
                            // isLoadError false.
                            if (Global.isQuitApp)
                            {
                                isLoadError = false;
                                isQuit = true;
                                break;
                            }
                            UpdateDownloadInfo((long)request.downloadedBytes, totalLength);

                            if (request.isDone || request.isHttpError || request.isNetworkError)
                            {
                                break;
                            }
                            yield return null;
                        }
                        if (isQuit)
                        {
                            break;
                        }

                        // Success needs the request to be done with no HTTP, network or error
                        // text; anything else goes to the retry branch below.
                        if (request.isDone && !request.isHttpError && string.IsNullOrEmpty(request.error) && !request.isNetworkError)
                        {

                            // The request succeeded but the file is missing on disk. On the last
                            // attempt this reports a save failure and sets isLoadError.
                            if (!File.Exists(saveFilePath))
                            {
                                request.Dispose();

                                Debug.Log("=====================CheckCompleted---write file error");
                                if (i == retryCount)
                                {
                                    if (loadErrorCallback != null)
                                    {
                                        loadErrorCallback("安装包保存失败！请使用管理员身份重启客户端或联系客服人员");
                                    }
                                    isLoadError = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            request.Dispose();

                            if (i == retryCount)
                            {
                                if (loadErrorCallback != null)
                                {
                                    loadErrorCallback("下载安装包失败！请联系客服人员");
                                }
                                isLoadError = true;
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // Reached only when totalLength is not positive, for example a negative
                        // fileTotalSize, and the file is then reported as fully downloaded without
                        // a request.
                        downloadProgress = 1;
                        downloadedBytes = (ulong)totalLength;
                    }

                    request.Dispose();
                    // Reports 100% once, so the final tip shows the full size and an estimate of
                    // 0s.
                    UpdateDownloadInfo(totalLength, totalLength);
                    break;
                }
                finally
                {
                    if (request != null) request.Dispose();
                }
            }
        }

        static float speedTime = 0;
        /// <summary>
        /// Speed and remaining time are recomputed at most once a second, from the bytes gained
        /// since the previous sample. For example, with 100 MB total, 40 MB now and 30 MB at the
        /// last sample, addSize is 10 MB, giving "10MB/s" and (100 - 40) / 10 = 6 seconds left.
        /// </summary>
        private static void UpdateDownloadInfo(long currentSize, long totalSize)
        {
            // A zero total would divide by zero, so no progress is reported at all.
            if (totalSize == 0)
            {
                return;
            }
            downloadProgress = currentSize * 1f / totalSize;
            downloadedBytes = (ulong)currentSize;
            if (downloadedBytes > 0 && Time.realtimeSinceStartup - speedTime > 1)
            {
                speedTime = Time.realtimeSinceStartup;
                ulong addSize = (ulong)currentSize - lastDownloadBytes;
                if (addSize > 0)
                {
                    long downloadTime = (totalSize - currentSize) / (long)addSize;
                    downloadSpeed = MathUtil.ByteToString((ulong)(float)addSize) + "/s";
                    planDownloadTime = "预计需(" + downloadTime + "s)";
                }
                lastDownloadBytes = downloadedBytes;
            }
            // On completion the estimate is forced to 0s and the sampled count catches up, so the
            // tip shows the full size.
            if (currentSize >= totalSize)
            {
                planDownloadTime = "预计需(0s)";
                lastDownloadBytes = downloadedBytes;
            }
            // The tip shows lastDownloadBytes, so the downloaded amount shown changes only once a
            // second while progress changes every frame.
            UpdateProgressCallback(downloadProgress,
                "已下载：" + MathUtil.ByteToString(lastDownloadBytes) + "/" + totalStr + "  下载速度" + downloadSpeed + "   " + planDownloadTime);
        }
        private static void UpdateProgressCallback(float percent, string tips)
        {
            if (loadProgressCallback != null)
            {
                loadProgressCallback(percent, tips);
            }
        }
    }
}
