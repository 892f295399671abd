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
    /// 启动校验：向服务器取版本信息，有新版本时询问并更新安装器，再取预下载信息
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
            AppUpdate.moduleNameArray = new List<string>((info.moduleList ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

            if (info.update == 1)
            {
                int answer = -1;
                VersionPanel.Show("发现新版本 " + info.version + "，是否立即更新？", (int type) => { answer = type; }, info.isForceUpdate != 1);
                while (answer < 0)
                {
                    yield return null;
                }
                if (answer == VersionPanel.YES)
                {
                    yield return UpdateInstaller(progress, error);
                    yield break;
                }
            }

            yield return MonoSingleton<PreDownloadManger>.GetInstance().GetVersionInfo(progress);
            completed();
        }

        /// <summary>
        /// 下载新安装器到资源根目录，启动它并退出
        /// </summary>
        private IEnumerator UpdateInstaller(InstallerEventDelegate.LoadProgress progress, InstallerEventDelegate.LoadError error)
        {
            string url = BY_CenterConfig.GetString("main", "installer_url", "");
            string savePath = Global.GetReourceRoot() + "/" + Path.GetFileName(new Uri(url).AbsolutePath);
            bool failed = false;
            yield return LoadFile.Load(url, savePath, progress, (string msg) =>
            {
                failed = true;
                error(msg);
            });
            if (failed || Global.isQuitApp)
            {
                yield break;
            }
            if (LoadFile.isLoadError)
            {
                error("下载安装包失败！请联系客服人员");
                yield break;
            }
            Global.RunExe(savePath);
            Application.Quit();
        }
    }
}
