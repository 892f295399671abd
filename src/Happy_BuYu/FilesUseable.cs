/*
 * Runs the startup check as one coroutine. It fetches the version reply, stores its switches, asks
 * about an update when one is offered, downloads the game program when it is missing, then loads
 * the pre-download info and reports completion. A failed fetch or an unreadable reply ends the run
 * through the error callback. Download reports success only by setting m_loaded, so each caller
 * reads that field right after waiting on it. An accepted update downloads and starts the new
 * installer and quits, instead of completing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Common.Util;
using Happy_BuYu.GlobalVO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Happy_BuYu
{
    /// <summary>
    /// 启动校验：向服务器取版本信息，有新版本时询问并更新安装器，缺少游戏程序时下载它，再取预下载信息
    /// </summary>
    public class FilesUseable : MonoSingleton<FilesUseable>
    {
        private const string VERSION_PATH = "/version/getVersion.do";

        public void StartVerify(InstallerEventDelegate.LoadProgress progress, InstallerEventDelegate.LoadCompeted completed, InstallerEventDelegate.LoadError error)
        {
            StartCoroutine(Verify(progress, completed, error));
        }

        private IEnumerator Verify(InstallerEventDelegate.LoadProgress progress, InstallerEventDelegate.LoadCompeted completed, InstallerEventDelegate.LoadError error)
        {
            progress(0, "获取版本信息中");
            ResponseInfo info = null;
            using (UnityWebRequest request = UnityWebRequest.Get(Global.GetInterfaceURL() + VERSION_PATH))
            {
                yield return request.SendWebRequest();
                if (string.IsNullOrEmpty(request.error))
                {
                    try
                    {
                        info = JsonConvert.DeserializeObject<ResponseInfo>(request.downloadHandler.text);
                    }
                    catch (JsonException e)
                    {
                        Debug.Log("版本信息解析失败：" + e.Message);
                    }
                }
                else
                {
                    Debug.Log("获取版本信息失败：" + request.error);
                }
            }
            if (info == null)
            {
                error("获取版本信息失败，请检查网络或联系客服");
                yield break;
            }

            Global.LaunchVersion = info.version;
            AppUpdate.isDotUseLogin = info.isDotUseLogin == 1;
            AppUpdate.isDotUseYooDownload = info.isDotUseYoo == 1;
            // A null list becomes empty and empty pieces are dropped, so "a||b" gives [a, b].
            AppUpdate.moduleNameArray = new List<string>((info.moduleList ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

            if (info.update == 1)
            {
                int answer = -1;
                // The callback stores the answer, and the loop below waits one frame at a time
                // until it arrives; the last argument is true unless the reply forces the update.
                VersionPanel.Show("发现新版本 " + info.version + "，是否立即更新？", (int type) => { answer = type; }, info.isForceUpdate != 1);
                while (answer < 0)
                {
                    yield return null;
                }
                // Any other answer skips the update and goes on to the check for the game program.
                if (answer == VersionPanel.YES)
                {
                    yield return UpdateInstaller(progress, error);
                    yield break;
                }
            }

            // 游戏程序不在资源根目录（首次安装、修复之后）时从资源服务器下载
            string gamePath = Global.GetReourceRoot() + "/Catchfish.run";
            if (!File.Exists(gamePath))
            {
                yield return Download(BY_CenterConfig.GetString("main", "game_url", ""), gamePath, progress, error);
                if (!m_loaded)
                {
                    yield break;
                }
            }

            // Completion is reported only after the pre-download info coroutine finishes.
            yield return MonoSingleton<PreDownloadManger>.GetInstance().GetVersionInfo(progress);
            completed();
        }

        /// <summary>
        /// 下载新安装器到资源根目录，启动它并退出
        /// </summary>
        private IEnumerator UpdateInstaller(InstallerEventDelegate.LoadProgress progress, InstallerEventDelegate.LoadError error)
        {
            string url = BY_CenterConfig.GetString("main", "installer_url", "");
            // The file keeps the name in the URL path, so ".../files/Setup.exe?v=2" is saved as
            // Setup.exe in the resource root.
            string savePath = Global.GetReourceRoot() + "/" + Path.GetFileName(new Uri(url).AbsolutePath);
            yield return Download(url, savePath, progress, error);
            if (!m_loaded)
            {
                yield break;
            }
            Global.RunExe(savePath);
            Application.Quit();
        }

        /// <summary>
        /// 下载成功时为true
        /// </summary>
        private bool m_loaded;

        /// <summary>
        /// 下载文件，失败时提示
        /// </summary>
        private IEnumerator Download(string url, string savePath, InstallerEventDelegate.LoadProgress progress, InstallerEventDelegate.LoadError error)
        {
            // Cleared first, so a failure here is never read as the success of an earlier
            // download.
            m_loaded = false;
            bool failed = false;
            yield return LoadFile.Load(url, savePath, progress, (string msg) =>
            {
                failed = true;
                error(msg);
            });
            // The error callback has already shown its message, and on quit no message is shown;
            // both cases leave m_loaded false.
            if (failed || Global.isQuitApp)
            {
                yield break;
            }
            if (LoadFile.isLoadError)
            {
                error("下载安装包失败！请联系客服人员");
                yield break;
            }
            m_loaded = true;
        }
    }
}
