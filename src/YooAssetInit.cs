/*
 * A lazily created singleton that drives the YooAsset patch flow for two packages and turns its
 * events into loading-screen progress and completion callbacks. Init sets host play mode, resets
 * the retry budget, clears and re-registers listeners, and initializes the event and asset
 * systems. StartDownload then builds one PatchOperation covering the default and sound packages
 * and starts it. Download progress from both packages is summed against the totals taken from
 * FoundUpdateFiles. Failure events go through ErrorCallBack, which sends a retry event while the
 * budget lasts and otherwise shows an alert that opens customer service and quits.
 */
using System;
using UnityEngine;
using YooAsset;
using Happy_BuYu;
using UniFramework.Event;

public class YooAssetInit
{
    /// <summary>
    /// Created on the first read of Instance and shared from then on.
    /// </summary>
    private static YooAssetInit m_Instance;
    public static YooAssetInit Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new YooAssetInit();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// All listeners live in this one group, so OnDestroy can drop them together.
    /// </summary>
    private readonly EventGroup m_eventGroup = new EventGroup();

    /// <summary>
    /// 异常重试次数
    /// </summary>
    private int m_tryCount = 5;

    EPlayMode PlayMode;
    /// <summary>
    /// Null until StartDownload runs; StartDownloadInGame uses this to choose between a full start
    /// and a downloader-only restart.
    /// </summary>
    PatchOperation operation;
    public string m_resVersion;
    /// <summary>
    /// Latest byte and file counts of each package are kept separately, because the two packages
    /// report progress in separate events.
    /// </summary>
    float defaultCurentBytes = 0;
    float defaultCurentCount = 0;

    float soundCurentBytes = 0;
    float soundCurentCount = 0;

    /// <summary>
    /// Set from FoundUpdateFiles and used as the divisor for every progress value.
    /// </summary>
    float totalBytes = 0;
    float totalCount = 0;

    /// <summary>
    /// Replaced on each StartDownload or StartDownloadInGame call, so only the latest caller is
    /// notified.
    /// </summary>
    InstallerEventDelegate.LoadProgress m_loadProgressCallback;
    InstallerEventDelegate.LoadCompeted m_loadCompetedCallback;
    public void Init()
    {
        PlayMode = EPlayMode.HostPlayMode;
        Application.runInBackground = true;
        // With a budget of 0, the first failure drops it to -1 and sends one retry; the next
        // failure shows the alert.
        m_tryCount = 0;
        // Clearing first means a second Init call starts from an empty listener set before the
        // listeners below are added.
        OnDestroy();
        //初始化事件系统
        UniEvent.Initalize();

        //初始化资源系统
        YooAssets.Initialize();

        // Each of these nine message types is routed to one handler; a type not registered here
        // never reaches it.
        m_eventGroup.AddListener<PatchEventDefine.InitializeFailed>(OnHandleEventMessage);
        m_eventGroup.AddListener<PatchEventDefine.PatchStatesChange>(OnHandleEventMessage);
        m_eventGroup.AddListener<PatchEventDefine.FoundUpdateFiles>(OnHandleEventMessage);
        m_eventGroup.AddListener<PatchEventDefine.DownloadProgressUpdate>(OnHandleEventMessage);
        m_eventGroup.AddListener<PatchEventDefine.DownloadProgressUpdateSound>(OnHandleEventMessage);
        m_eventGroup.AddListener<PatchEventDefine.PackageVersionUpdateFailed>(OnHandleEventMessage);
        m_eventGroup.AddListener<PatchEventDefine.PatchManifestUpdateFailed>(OnHandleEventMessage);
        m_eventGroup.AddListener<PatchEventDefine.WebFileDownloadFailed>(OnHandleEventMessage);
        m_eventGroup.AddListener<PatchEventDefine.DownloadOver>(OnHandleEventMessage);
    }

    public void OnDestroy()
    {
        m_eventGroup.RemoveAllListener();
    }


    public void StartDownload(InstallerEventDelegate.LoadProgress loadProgress, InstallerEventDelegate.LoadCompeted loadCompeted)
    {
        m_loadProgressCallback = loadProgress;
        m_loadCompetedCallback = loadCompeted;
       // The default package uses the builtin pipeline and the sound package uses the raw-file
       // pipeline; packageVersion is left unset here.
       YooAssetInfo packageInfo = new YooAssetInfo
       {
           packageName = "DefaultPackage",
           buildPipeline = EDefaultBuildPipeline.BuiltinBuildPipeline.ToString()
       };
       YooAssetInfo packageInfoSound = new YooAssetInfo
       {
           packageName = "SoundPackage",
           buildPipeline = EDefaultBuildPipeline.RawFileBuildPipeline.ToString()
       };
       operation = new PatchOperation(packageInfo, packageInfoSound, PlayMode);
       YooAssets.StartOperation(operation);

    }

    /// <summary>
    /// Reuses the operation built by StartDownload and starts only its downloader step again; when
    /// StartDownload has not run, sets the system up and runs the whole patch flow.
    /// </summary>
    public void StartDownloadInGame(InstallerEventDelegate.LoadProgress loadProgress, InstallerEventDelegate.LoadCompeted loadCompeted)
    {
        if (operation == null)
        {
            Init();
            StartDownload(loadProgress, loadCompeted);
            return;
        }
        m_loadProgressCallback = loadProgress;
        m_loadCompetedCallback = loadCompeted;
       YooAssets.StartOperationByName(operation,"FsmCreatePackageDownloader");

    }


    
    private void OnHandleEventMessage(IEventMessage message)
    {
        if (message is PatchEventDefine.InitializeFailed)
        {
           // Each failure case passes the user event that retries the failed step.
           ErrorCallBack("平台补丁包初始化失败,请联系客服!",UserEventDefine.UserTryInitialize.SendEventMessage);
        }
        else if (message is PatchEventDefine.PatchStatesChange)
        {
            var msg = message as PatchEventDefine.PatchStatesChange;
            // State changes report full progress with the state's tip text.
            m_loadProgressCallback?.Invoke(1, msg.Tips);
        }
        else if (message is PatchEventDefine.FoundUpdateFiles)
        {
            var msg = message as PatchEventDefine.FoundUpdateFiles;
            
            // Totals are stored before the begin-download event is sent, so the progress messages
            // that follow divide by them.
            totalBytes = msg.TotalSizeBytes;
            totalCount = msg.TotalCount;
            UserEventDefine.UserBeginDownloadWebFiles.SendEventMessage();
            
        }
        else if (message is PatchEventDefine.DownloadProgressUpdate)
        {
            var msg = message as PatchEventDefine.DownloadProgressUpdate;
            defaultCurentBytes = msg.CurrentDownloadSizeBytes;
            defaultCurentCount = msg.CurrentDownloadCount;
            // Example: default 30 MB and sound 10 MB of an 80 MB total give 0.5 and
            // "40.0MB/80.0MB"; the file counts are summed the same way.
            float progress = (defaultCurentBytes + soundCurentBytes) / totalBytes;
            string DownLoadSize = ((defaultCurentBytes + soundCurentBytes) / (1024 * 1024)).ToString("f1");
            string TotalDownloadSize = (totalBytes / (1024 * 1024)).ToString("f1");


            m_loadProgressCallback?.Invoke(progress, string.Format("资源下载中:  {0}/{1} {2}MB/{3}MB",defaultCurentCount + soundCurentCount,totalCount, DownLoadSize, TotalDownloadSize)); 
        }
        else if (message is PatchEventDefine.DownloadProgressUpdateSound)
        {
            var msg = message as PatchEventDefine.DownloadProgressUpdateSound;
            // Only this package's fields change here; the sum uses the other package's last
            // reported values.
            soundCurentBytes = msg.CurrentDownloadSizeBytes;
            soundCurentCount = msg.CurrentDownloadCount;
            float progress = (defaultCurentBytes + soundCurentBytes) / totalBytes;
            string DownLoadSize = ((defaultCurentBytes + soundCurentBytes) / (1024 * 1024)).ToString("f1");
            string TotalDownloadSize = (totalBytes / (1024 * 1024)).ToString("f1");


            m_loadProgressCallback?.Invoke(progress, string.Format("资源下载中:  {0}/{1} {2}MB/{3}MB",defaultCurentCount + soundCurentCount,totalCount, DownLoadSize, TotalDownloadSize)); 
        }
        else if (message is PatchEventDefine.PackageVersionUpdateFailed)
        {
           ErrorCallBack("资源版本号获取失败,请检查网络或者联系客服!",UserEventDefine.UserTryUpdatePackageVersion.SendEventMessage);
        }
        else if (message is PatchEventDefine.PatchManifestUpdateFailed)
        {
           ErrorCallBack("资源清单获取失败,请检查网络或者联系客服!",UserEventDefine.UserTryUpdatePatchManifest.SendEventMessage);
        }
        else if (message is PatchEventDefine.WebFileDownloadFailed)
        {
            var msg = message as PatchEventDefine.WebFileDownloadFailed;
            ErrorCallBack($"资源文件{msg.FileName}下载失败,请检查网络或者联系客服!",UserEventDefine.UserTryDownloadWebFiles.SendEventMessage);
        }
        else if (message is PatchEventDefine.DownloadOver)
        {
            // Only DownloadOver fires the completion callback.
            m_loadCompetedCallback?.Invoke();
        }
        else
        {
            // Any message type without a branch above throws.
            throw new NotImplementedException($"{message.GetType()}");
        }
    }

    /// <summary>
    /// 出错回调
    /// </summary>
    /// <param name="tip"></param>
    /// <param name="callBack"></param>
    private void ErrorCallBack(string tip, Action callBack)
    {
        // The check runs before the decrement, so a budget of n allows n+1 retries before the
        // alert.
        if (m_tryCount < 0)
        {
            // 尝试次数已用尽，显示提示框
            AlertPanel.Show(tip, (type) =>
            {
                // 打开客服并退出游戏
                Global.OpenCustomerServiceAgent();
                // The alert's button type is ignored; any choice opens customer service and then
                // quits.
                Application.Quit();

            }, false);
            return;
        }

        m_tryCount--;
        callBack?.Invoke();
    }
}
