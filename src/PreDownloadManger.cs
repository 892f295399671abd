/*
 * Runs a server-driven pre-download of module archives. GetVersionInfo must finish first: it
 * fetches a JSON description and fills the version, the flags and the module list. It can also
 * unpack archives already on disk before returning. StartDownload then fetches each module's zip
 * with resumable Range requests. JudgePackageIsComplete reports through the shared fields
 * isComplate and totaleSize, which its callers read right after yielding on it. In silent mode no
 * download progress is reported, and the application quits once downloading ends.
 */
using Common.Util;
using Framework.Util;
using Happy_BuYu;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;


public class PreDownloadManger : MonoSingleton<PreDownloadManger>
{
    /// <summary>
    /// Set to true before the version request, so it stays true if every request fails. While it is
    /// true, download progress is not reported and DownladFile quits the application at the end.
    /// </summary>
    public bool IsSilentDownLoadZip { get; private set; }
    /// <summary>
    /// Holds the server's module names that passed IsInsideZipFolder. Unpacking and downloading
    /// both walk it in order.
    /// </summary>
    List<string> listDownloadMoudle = new List<string>();
    private string version { get; set; }
    bool isDownLoadZip;
    bool isStartUnZip;
    bool isComplate;
    /// <summary>
    /// Byte size from the latest successful HEAD in JudgePackageIsComplete, or 0 when none
    /// succeeded. DownloadFile reads it right after that call.
    /// </summary>
    long totaleSize;
    /// <summary>
    /// Shared by three retry loops, and each loop resets it to 5 before starting.
    /// </summary>
    int retryCount = 5;
    bool isError;
    string unZipKey = "lydr_123"; //解压密码
    readonly string downloadUrl = "/prozip/"; //下载路径
    /// <summary>
    /// Ends with '/', so module paths come from plain concatenation. Module "a" with version "2"
    /// becomes ".../yoo/a_2", with no extension.
    /// </summary>
    readonly string fileSaveZipPath = $"{Global.GetReourceRoot()}/Catchfish_Data/yoo/";
    readonly string fileSaveUnZipPath = $"{Global.GetReourceRoot()}/Catchfish_Data/yoo";

    /// <summary>
    /// Receives a fraction from 0 to 1 and a label.
    /// </summary>
    InstallerEventDelegate.LoadProgress progressFun;

    //预下载信息数据结构
    private class ResponseInfo
    {
        public string version;
        public int isUnZip;
        public int isDownLoadZip;
        public int isSilentDownLoadZip;
        public string downloadMoudle;
    }

    //从服务器获取一些预下载信息
    public IEnumerator GetVersionInfo(InstallerEventDelegate.LoadProgress loadProgress)
    {
        IsSilentDownLoadZip = true;
        progressFun = loadProgress;
        // Appends the current total seconds after '?', so each call's URL differs.
        var remotePath = Global.GetInterfaceURL() + "/version/getProDownloadVersion.do?" + Global.GetTotalSeconds();
        retryCount = 5;
        for (int i = 0; i < retryCount; i++)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(remotePath))
            {
                yield return request.SendWebRequest();
                // A failed attempt waits one second and retries, up to five attempts. The fifth
                // failure sets isError and stops, leaving version and the module list untouched.
                if (!request.isDone || !string.IsNullOrEmpty(request.error))
                {

                    UnityEngine.Debug.Log("重试(" + i + ")->" + remotePath);
                    if (i == retryCount - 1)
                    {
                        isError = true;
                        break;
                    }
                    yield return new WaitForSeconds(1f);
                    continue;
                }

                UnityEngine.Debug.Log(request.downloadHandler.text);
                //解析数据
                var response = JsonConvert.DeserializeObject<ResponseInfo>(request.downloadHandler.text);
                version = response.version;
                IsSilentDownLoadZip = response.isSilentDownLoadZip == 1;
                isDownLoadZip = response.isDownLoadZip == 1;
                isStartUnZip = response.isUnZip == 1;
                listDownloadMoudle.Clear();
                // Empty segments, as in "a||b" or after a trailing '|', are dropped by the check
                // below.
                string[] moduleNames = response.downloadMoudle.Split('|');
                for (int p = 0; p < moduleNames.Length; p++)
                {
                    if (!string.IsNullOrEmpty(moduleNames[p]))
                    {
                        // A name that resolves outside the zip folder, such as "../x", is dropped
                        // with a warning. Later file operations for listed modules therefore stay
                        // inside that folder.
                        if (!IsInsideZipFolder(fileSaveZipPath + moduleNames[p] + "_" + version))
                        {
                            UnityEngine.Debug.LogWarning("预下载模块路径无效:" + moduleNames[p]);
                            continue;
                        }
                        listDownloadMoudle.Add(moduleNames[p]);
                    }
                }
                UnityEngine.Debug.Log("获取预下载信息结束");               

                // Unpacking runs inside this coroutine, so a caller that yields on GetVersionInfo
                // also waits for extraction.
                if (isStartUnZip)
                {
                    yield return UnZip(); 
                }
                break;
            }
        }
    }

    // 开始下载
    public void StartDownload()
    {
        // Relies on the version, flags and module list set by GetVersionInfo, so it is meant to be
        // called after that coroutine completes.
        StartCoroutine(DownladFile());
    }


    //文件下载
    private IEnumerator DownladFile()
    {
        if (!IsSilentDownLoadZip)
        {
            Global.CurrLaunchState = LaunchState.ResUpdate;
        }
        if (isDownLoadZip)
        {
            // Modules download one after another, and each is awaited before the next starts.
            for (int j = 0; j < listDownloadMoudle.Count; j++)
            {
                yield return DownloadFile(listDownloadMoudle[j]);
            }
        }
        if (IsSilentDownLoadZip)
        {
            UnityEngine.Debug.Log("预下载完成，关闭平台!");
            // In silent mode this quits even when isDownLoadZip was false or a download failed.
            Application.Quit();
        }
    }

    //下载文件
    private IEnumerator DownloadFile(string moduleName)
    {
        yield return JudgePackageIsComplete(moduleName);
        if (isComplate)
        {
            yield break;
        }
        string remotePath = Global.GetRemoteDownloadURL() + downloadUrl + moduleName + "_" + version + ".zip";
        string filePath = fileSaveZipPath + moduleName + "_" + version;
        string folderPath = Path.GetDirectoryName(filePath);
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        // Counts the bytes already on disk, and the request resumes from there.
        long nowFileLength = 0;
        if (File.Exists(filePath))
        {
            FileInfo fileInfo = new FileInfo(filePath);
            nowFileLength = fileInfo.Length;
        }
        // Example: 400 bytes on disk and a total of 1000 send Range "bytes=400-1000", which
        // appends to the file. If every HEAD failed, totaleSize is 0, so the else branch runs even
        // when nothing is on disk.
        if (nowFileLength < totaleSize)//判断是否完整的文件，如果已经下载完全，直接跳过下载
        {
            retryCount = 5;
            for (int i = 0; i < retryCount; i++)
            {
                using UnityWebRequest uwr = UnityWebRequest.Get(remotePath);
                // Append mode makes the received bytes extend the partial file instead of
                // replacing it.
                uwr.downloadHandler = new DownloadHandlerFile(filePath, true);
                uwr.SetRequestHeader("Range", "bytes=" + nowFileLength + "-" + totaleSize);
                // The request is not yielded on; the loop below polls it every frame so progress
                // can be reported.
                uwr.SendWebRequest();
                while (!uwr.isDone)
                {
                    var nowDowned = (long)uwr.downloadedBytes;
                    if (!IsSilentDownLoadZip)
                    {
                        progressFun?.Invoke((nowFileLength + nowDowned) / (float)totaleSize, "预下载压缩包");
                    }

                    // Stops as soon as local plus received bytes reach the HEAD size, without
                    // waiting for isDone. The using declaration disposes the request as the
                    // coroutine exits.
                    if (nowFileLength + nowDowned >= totaleSize)
                    {
                        UnityEngine.Debug.Log(moduleName + "下载完成,主动结束");
                        yield break;
                    }
                    yield return null;
                }
                // Checked once the request is done. A retry resumes from the bytes now on disk.
                if (uwr.isNetworkError || uwr.isHttpError)
                {
                    // After the fifth failure the loop ends and the partial file stays on disk for
                    // a later resume.
                    if (i == retryCount - 1)
                    {
                        break;
                    }
                    UnityEngine.Debug.LogWarning("预下载包出错:" + moduleName + "  " + uwr.error);
                    nowFileLength = File.Exists(filePath) ? new FileInfo(filePath).Length : 0;
                    yield return new WaitForSeconds(1f);
                    continue;
                }
                UnityEngine.Debug.Log(moduleName + "下载完成");
                yield break;
            }
        }
        else
        {
            UnityEngine.Debug.Log(moduleName + "文件已完整存在，不能继续下载");
        }
    }

    // 获取长度比较
    private IEnumerator JudgePackageIsComplete(string moduleName, bool isUnZip = false)
    {
        // "Complete" means the local file length equals the server's Content-Length. In unpack
        // mode the renamed ".zip" copy is checked too. totaleSize keeps the HEAD value for the
        // download that follows, 0 when every HEAD fails.
        isComplate = false;
        totaleSize = 0;
        string filePath = fileSaveZipPath + moduleName + "_" + version;
        // In unpack mode with neither file present, this returns at once with isComplate false, so
        // StartUnZip skips the module without any request.
        if (isUnZip && !File.Exists(filePath) && !File.Exists(filePath + ".zip"))//如果只是为了解压文件，而文件不存在，直接跳过
        {
            yield break;
        }
        string remotePath = Global.GetRemoteDownloadURL() + downloadUrl + moduleName + "_" + version + ".zip";
        retryCount = 5;
        for (int i = 0; i < retryCount; i++)
        {
            using UnityWebRequest huwr = UnityWebRequest.Head(remotePath);
            yield return huwr.SendWebRequest();
            if (huwr.isNetworkError || huwr.isHttpError)
            {
                if (i == retryCount - 1)
                {
                    yield return null;
                }
                UnityEngine.Debug.Log(huwr.error);
                // A failed HEAD waits one second before the next attempt.
                yield return new WaitForSeconds(1f);
            }
            else
            {
                //得到下载所需要的长度                    
                // A missing or unreadable Content-Length leaves the size at 0, as a failed HEAD does.
                long.TryParse(huwr.GetResponseHeader("Content-Length"), out totaleSize);
                UnityEngine.Debug.Log("第一次request，成功:" + moduleName + "  总长度:" + totaleSize);
                // The extensionless download is checked first, and the ".zip" copy only in unpack
                // mode. Example: 1000 bytes on disk with Content-Length 1000 sets isComplate,
                // while 999 leaves it false.
                if (File.Exists(filePath))//判断已存在的zip包
                {
                    FileInfo fileInfo = new FileInfo(filePath);
                    if (fileInfo.Length != totaleSize)
                    { break; }
                    isComplate = true;
                    break;
                }
                else if (isUnZip && File.Exists(filePath + ".zip"))
                {
                    FileInfo fileInfo = new FileInfo(filePath + ".zip");
                    if (fileInfo.Length != totaleSize)
                    { break; }
                    isComplate = true;
                    break;
                }
                else
                {
                    // No local file: the size is recorded and isComplate stays false, so
                    // DownloadFile starts from byte 0.
                    break;
                }
            }
        }
    }

    //解压流程
    private IEnumerator UnZip()
    {
        // Sets the launch state whether or not the run is silent, then unpacks each listed module
        // in turn.
        Global.CurrLaunchState = LaunchState.ResUpdate;
        for (int i = 0; i < listDownloadMoudle.Count; i++)
        {
            yield return StartUnZip(listDownloadMoudle[i]);
        }
    }

    //开始解压文件
    private IEnumerator StartUnZip(string moudleName)
    {
        string filePath = fileSaveZipPath + moudleName + "_" + version;
        var isHave = File.Exists(filePath);
        var isHaveZip = File.Exists(filePath + ".zip");
        if (isHave)
        {
            // When both the extensionless file and its ".zip" copy exist, the module is skipped.
            if (isHaveZip) { yield break; } //解压一个文件，先判断这个文件和zip包是否都存在，zip包存在则展现，zip不存在则直接解压
        }
        // A length check against the server keeps partial or mismatched archives from being
        // unpacked.
        yield return JudgePackageIsComplete(moudleName, true);
        if (!isComplate)
        {
            yield break;
        }
        if (isHave)
        {
            bool isFileInUse = false;
            try
            {
                // After a successful rename only the ".zip" copy remains, so this module takes the
                // isHaveZip-only path on a later run.
                File.Move(filePath, filePath + ".zip");//不知道为什么，在主线程中解压对应的某块包提示进程被占用，将其重命名为zip包再解压就没事
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
                // If the rename fails, the module is skipped, whether or not a process running from
                // this file is found.
                var pid = GetProcessId(filePath); //获取占用文件的进程id
                UnityEngine.Debug.Log("重命名时获取占用文件的进程" + pid);
                if (pid > 0)
                {
                    isFileInUse = true;
                }
            }
            // Unpacking continues only when the rename really produced the ".zip" file.
            if (isFileInUse || !File.Exists(filePath + ".zip"))
            {
                yield break;
            }
        }
        // For an archive that was already named ".zip", a process running from exactly that path
        // is killed before unpacking.
        if (isHaveZip)
        {
            var pid = GetProcessId(filePath + ".zip"); //获取占用文件的进程id
            if (pid > 0)
            {
                KillProcess(pid);
            }
        }
        string unZipError = null;
        // Uses unZipKey as the password. Progress is reported even in silent mode, and errors are
        // captured instead of thrown, so the loop moves on to the next module.
        yield return ZipUtil.UnZipFileCoro(filePath + ".zip", GetSavePath(moudleName), unZipKey, true, progress =>
        {
            progressFun?.Invoke(progress, "解压资源进度:");
        }, error =>
        {
            unZipError = error;
        });
        UnityEngine.Debug.Log("解压：" + moudleName + (unZipError == null ? "完成!" : "失败:" + unZipError));
    }

    // 获取保存路径
    private string GetSavePath(string name)
    {
        return fileSaveUnZipPath;
    }

    // 判断路径是否位于压缩包下载目录内
    private bool IsInsideZipFolder(string path)
    {
        try
        {
            string root = Path.GetFullPath(fileSaveZipPath);
            // The trailing separator stops a sibling such as ".../yoo_old/x" from passing a plain
            // prefix test against ".../yoo".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            // The comparison ignores case, and the length check rejects the folder path itself.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) && full.Length > root.Length;
        }
        catch (Exception)
        {
            // A path that GetFullPath rejects counts as outside.
            return false;
        }
    }

    // 获取文件占用进程
    private int GetProcessId(string filePath)
    {
        int pid = 0;
        // Processes are found by name, so ".../a_2.zip" looks for processes named "a_2". Each
        // one's main module path is then compared in full.
        var filePathName = Path.GetFileNameWithoutExtension(filePath);
        Process[] processes = Process.GetProcessesByName(filePathName);
        foreach (var process in processes)
        {
            try
            {
                // 获取进程的主模块路径
                if (process.MainModule.FileName.Equals(filePath, StringComparison.OrdinalIgnoreCase))
                {
                    pid = process.Id;
                    break;
                }
            }
            catch
            {
                UnityEngine.Debug.Log("无法访问进程的主模块名，可能是权限问题");
            }
        }
        // Every Process object is disposed, matching or not.
        foreach (var process in processes)
        {
            process.Dispose();
        }
        // Returns 0 when no process runs from that path.
        return pid;
    }

    //结束进程
    private void KillProcess(int processId)
    {
        try
        {
            // 获取目标进程
            using Process targetProcess = Process.GetProcessById(processId);

            // 结束进程
            if (!targetProcess.HasExited)
            {
                targetProcess.Kill();
                // Returns after at most one second even if the process is still running. Any error
                // here is only logged.
                targetProcess.WaitForExit(1000); // 等待最多1秒让进程结束
            }
        }
        catch
        {
            UnityEngine.Debug.Log("无法结束进程，可能是权限问题");
        }
    }
}
