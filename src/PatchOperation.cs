/*
 * Drives two YooAsset packages, main at index 0 and sound at 1, through the init, version,
 * manifest, downloader and download steps in host play mode. ChangeStep starts a step's two async
 * operations into m_operations. OnUpdate polls them each frame and then either moves to the next
 * step or posts a failure event. User events handled by OnHandleEventMessage restart a step or
 * begin the download. Progress and results go out as PatchEventDefine messages, and the operation
 * succeeds only in the final step.
 */
using Happy_BuYu;
using Happy_BuYu.GlobalVO;
using UniFramework.Event;
using UnityEngine;
using YooAsset;

/// <summary>
/// 补丁流程：主资源包和音效资源包一起初始化、更新版本、更新清单、创建下载器、下载文件。
/// 步骤按YooAsset示例的状态节点命名，YooAssets.StartOperationByName可以从某个步骤重新开始。
/// 只做联机模式(HostPlayMode)。
/// </summary>
public class PatchOperation : GameAsyncOperation
{
    private enum ESteps
    {
        None,
        FsmInitializePackage,
        FsmUpdatePackageVersion,
        FsmUpdatePackageManifest,
        FsmCreatePackageDownloader,
        FsmDownloadPackageFiles,
        FsmUpdaterDone,
    }

    /// <summary>
    /// Builds each remote URL from the configured host, a slash and the file name; an empty
    /// yoo_host_url leaves only the slash and the name.
    /// </summary>
    private class RemoteServices : IRemoteServices
    {
        private readonly string m_hostServer;

        public RemoteServices(string hostServer)
        {
            m_hostServer = hostServer;
        }

        public string GetRemoteMainURL(string fileName)
        {
            return $"{m_hostServer}/{fileName}";
        }
    }

    private readonly EventGroup m_eventGroup = new EventGroup();
    private readonly YooAssetInfo[] m_packageInfos;
    /// <summary>
    /// Slot 0 is the main package and slot 1 the sound package, matching m_packageInfos.
    /// </summary>
    private readonly ResourcePackage[] m_packages = new ResourcePackage[2];
    private readonly ResourceDownloaderOperation[] m_downloaders = new ResourceDownloaderOperation[2];
    private ESteps m_step = ESteps.None;

    /// <summary>
    /// 当前步骤等待的两个异步操作(主包、音效包)，为空时不等待
    /// </summary>
    private AsyncOperationBase[] m_operations;

    public PatchOperation(YooAssetInfo packageInfo, YooAssetInfo packageInfoSound, EPlayMode playMode)
    {
        m_packageInfos = new YooAssetInfo[] { packageInfo, packageInfoSound };
    }

    protected override void OnStart()
    {
        OnStartByName(ESteps.FsmInitializePackage.ToString());
    }

    /// <summary>
    /// stepName must be an ESteps name; any other text makes Enum.Parse throw after the listeners
    /// have been added.
    /// </summary>
    protected override void OnStartByName(string stepName)
    {
        // 注册监听事件
        m_eventGroup.AddListener<UserEventDefine.UserTryInitialize>(OnHandleEventMessage);
        m_eventGroup.AddListener<UserEventDefine.UserBeginDownloadWebFiles>(OnHandleEventMessage);
        m_eventGroup.AddListener<UserEventDefine.UserTryUpdatePackageVersion>(OnHandleEventMessage);
        m_eventGroup.AddListener<UserEventDefine.UserTryUpdatePatchManifest>(OnHandleEventMessage);
        m_eventGroup.AddListener<UserEventDefine.UserTryDownloadWebFiles>(OnHandleEventMessage);
        ChangeStep((ESteps)System.Enum.Parse(typeof(ESteps), stepName));
    }

    protected override void OnUpdate()
    {
        if (m_operations == null)
        {
            return;
        }
        AsyncOperationBase[] operations = m_operations;
        // Downloads run one after the other: ChangeStep starts only the main downloader, and the
        // sound one begins on the first frame when main has succeeded and sound has not started.
        if (m_step == ESteps.FsmDownloadPackageFiles && operations[0].Status == EOperationStatus.Succeed && operations[1].Status == EOperationStatus.None)
        {
            // 主包下载完再下载音效包
            m_downloaders[1].BeginDownload();
        }
        // A single failure ends the wait at once, even while the other operation is still running;
        // otherwise both must succeed before the step advances.
        bool failed = operations[0].Status == EOperationStatus.Failed || operations[1].Status == EOperationStatus.Failed;
        if (!failed && (operations[0].Status != EOperationStatus.Succeed || operations[1].Status != EOperationStatus.Succeed))
        {
            return;
        }
        // 先停止等待，失败事件和下一步都可能马上开始新的步骤
        m_operations = null;
        if (failed)
        {
            SendFailed();
            return;
        }
        // FsmCreatePackageDownloader has no case because it sets no operations, so during that
        // step OnUpdate returns before reaching this switch.
        switch (m_step)
        {
            case ESteps.FsmInitializePackage:
                YooAssets.SetDefaultPackage(m_packages[0]);
                ChangeStep(ESteps.FsmUpdatePackageVersion);
                break;
            case ESteps.FsmUpdatePackageVersion:
                for (int i = 0; i < 2; i++)
                {
                    // Stores each package's fetched version, which the manifest step then passes
                    // to UpdatePackageManifestAsync.
                    m_packageInfos[i].packageVersion = (operations[i] as UpdatePackageVersionOperation).PackageVersion;
                    Debug.Log($"{m_packageInfos[i].packageName} version : {m_packageInfos[i].packageVersion}");
                }
                ChangeStep(ESteps.FsmUpdatePackageManifest);
                break;
            case ESteps.FsmUpdatePackageManifest:
                ChangeStep(ESteps.FsmCreatePackageDownloader);
                break;
            case ESteps.FsmDownloadPackageFiles:
                ChangeStep(ESteps.FsmUpdaterDone);
                break;
        }
    }

    /// <summary>
    /// Removes the listeners so user events no longer drive steps; this method does not touch
    /// operations already running.
    /// </summary>
    protected override void OnAbort()
    {
        m_eventGroup.RemoveAllListener();
    }

    private void ChangeStep(ESteps step)
    {
        m_step = step;
        // Cleared first so that a step that starts nothing, or a retry event, never leaves the
        // previous step's operations being polled.
        m_operations = null;
        switch (step)
        {
            case ESteps.FsmInitializePackage:
                SendTips("初始化资源包！");
                string hostServer = BY_CenterConfig.GetString("main", "yoo_host_url", "");
                // Sandbox files for both packages go under the resource root's Catchfish_Data/yoo
                // folder.
                string sandboxRoot = Global.GetReourceRoot() + "/Catchfish_Data/yoo";
                m_operations = new AsyncOperationBase[2];
                for (int i = 0; i < 2; i++)
                {
                    string packageName = m_packageInfos[i].packageName;
                    // Reuses an existing package, so a repeated initialize does not create a
                    // second one with the same name.
                    m_packages[i] = YooAssets.TryGetPackage(packageName) ?? YooAssets.CreatePackage(packageName);
                    HostPlayModeParameters createParameters = new HostPlayModeParameters();
                    createParameters.BuildinQueryServices = new GameQueryServices();
                    createParameters.RemoteServices = new RemoteServices(hostServer);
                    createParameters.SandboxRootDirectory = sandboxRoot;
                    m_operations[i] = m_packages[i].InitializeAsync(createParameters);
                }
                break;
            case ESteps.FsmUpdatePackageVersion:
                SendTips("获取最新的资源版本！");
                // Both packages are queried at once, and OnUpdate reads the results back by index,
                // so the array order must stay main then sound.
                m_operations = new AsyncOperationBase[] { m_packages[0].UpdatePackageVersionAsync(), m_packages[1].UpdatePackageVersionAsync() };
                break;
            case ESteps.FsmUpdatePackageManifest:
                SendTips("更新资源清单！");
                m_operations = new AsyncOperationBase[] { m_packages[0].UpdatePackageManifestAsync(m_packageInfos[0].packageVersion), m_packages[1].UpdatePackageManifestAsync(m_packageInfos[1].packageVersion) };
                break;
            case ESteps.FsmCreatePackageDownloader:
                SendTips("创建补丁下载器！");
                int totalCount = 0;
                long totalBytes = 0;
                for (int i = 0; i < 2; i++)
                {
                    // Per YooAsset's parameters, at most 10 files download at once and a failed
                    // file is retried 3 times.
                    m_downloaders[i] = m_packages[i].CreateResourceDownloader(10, 3);
                    totalCount += m_downloaders[i].TotalDownloadCount;
                    totalBytes += m_downloaders[i].TotalDownloadBytes;
                }
                // Example: 0 files for main and 5 for sound give totalCount 5, so the step waits
                // for UserBeginDownloadWebFiles; only 0 in both skips straight to done.
                if (totalCount == 0)
                {
                    Debug.Log("Not found any download files !");
                    // The nested call sets Status to Succeed right away, inside this same
                    // ChangeStep.
                    ChangeStep(ESteps.FsmUpdaterDone);
                }
                else
                {
                    // 等待UserBeginDownloadWebFiles开始下载
                    UniEvent.SendMessage(new PatchEventDefine.FoundUpdateFiles { TotalCount = totalCount, TotalSizeBytes = totalBytes });
                }
                break;
            case ESteps.FsmDownloadPackageFiles:
                SendTips("开始下载补丁文件！");
                m_downloaders[0].OnDownloadProgressCallback = (totalDownloadCount, currentDownloadCount, totalDownloadBytes, currentDownloadBytes) =>
                {
                    UniEvent.SendMessage(new PatchEventDefine.DownloadProgressUpdate { CurrentDownloadCount = currentDownloadCount, CurrentDownloadSizeBytes = currentDownloadBytes });
                };
                m_downloaders[1].OnDownloadProgressCallback = (totalDownloadCount, currentDownloadCount, totalDownloadBytes, currentDownloadBytes) =>
                {
                    UniEvent.SendMessage(new PatchEventDefine.DownloadProgressUpdateSound { CurrentDownloadCount = currentDownloadCount, CurrentDownloadSizeBytes = currentDownloadBytes });
                };
                for (int i = 0; i < 2; i++)
                {
                    // Errors from both packages post the same WebFileDownloadFailed carrying just
                    // the file name; the error text is not passed on.
                    m_downloaders[i].OnDownloadErrorCallback = (fileName, error) =>
                    {
                        UniEvent.SendMessage(new PatchEventDefine.WebFileDownloadFailed { FileName = fileName });
                    };
                    // 两个包的进度都从0开始，不留上次下载的数
                    m_downloaders[i].OnDownloadProgressCallback(m_downloaders[i].TotalDownloadCount, 0, m_downloaders[i].TotalDownloadBytes, 0);
                }
                m_operations = new AsyncOperationBase[] { m_downloaders[0], m_downloaders[1] };
                m_downloaders[0].BeginDownload();
                break;
            case ESteps.FsmUpdaterDone:
                SendTips("资源更新完成！");
                // Listeners are removed before Status is set, so later user events can no longer
                // restart a step.
                m_eventGroup.RemoveAllListener();
                Status = EOperationStatus.Succeed;
                UniEvent.SendMessage(new PatchEventDefine.DownloadOver());
                break;
        }
    }

    /// <summary>
    /// 下载失败已由下载器的错误回调通知
    /// </summary>
    private void SendFailed()
    {
        // A failed download step falls through all three checks and posts nothing further here.
        if (m_step == ESteps.FsmInitializePackage)
        {
            UniEvent.SendMessage(new PatchEventDefine.InitializeFailed());
        }
        else if (m_step == ESteps.FsmUpdatePackageVersion)
        {
            UniEvent.SendMessage(new PatchEventDefine.PackageVersionUpdateFailed());
        }
        else if (m_step == ESteps.FsmUpdatePackageManifest)
        {
            UniEvent.SendMessage(new PatchEventDefine.PatchManifestUpdateFailed());
        }
    }

    private void SendTips(string tips)
    {
        UniEvent.SendMessage(new PatchEventDefine.PatchStatesChange { Tips = tips });
    }

    /// <summary>
    /// UserTryDownloadWebFiles goes back to creating the downloaders, which recounts the files,
    /// while UserBeginDownloadWebFiles starts downloading with the existing ones.
    /// </summary>
    private void OnHandleEventMessage(IEventMessage message)
    {
        if (message is UserEventDefine.UserTryInitialize)
        {
            ChangeStep(ESteps.FsmInitializePackage);
        }
        else if (message is UserEventDefine.UserBeginDownloadWebFiles)
        {
            ChangeStep(ESteps.FsmDownloadPackageFiles);
        }
        else if (message is UserEventDefine.UserTryUpdatePackageVersion)
        {
            ChangeStep(ESteps.FsmUpdatePackageVersion);
        }
        else if (message is UserEventDefine.UserTryUpdatePatchManifest)
        {
            ChangeStep(ESteps.FsmUpdatePackageManifest);
        }
        else if (message is UserEventDefine.UserTryDownloadWebFiles)
        {
            ChangeStep(ESteps.FsmCreatePackageDownloader);
        }
    }
}
