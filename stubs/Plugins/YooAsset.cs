// Stand-in for YooAsset 2.1 with the project's StartOperationByName: resource packages in host
// mode (a remote address, a query service for built-in files), the package version and manifest
// from the host, a downloader over what the local cache lacks, downloads into the cache folder,
// assets loaded from the cached files, and operations run on the frame loop by a hidden driver
// object, as YooAsset runs them.
// Plainest forms: "PackageManifest_<package>.version" holds the version,
// "PackageManifest_<package>_<version>.json" lists the files as
// {"Bundles":[{"FileName":..,"FileCRC":..,"FileSize":..,"Address":..}]}; a file holds one asset,
// which loads as a TextAsset named by its address. Cache: <SandboxRootDirectory>/<package>/CacheFiles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace YooAsset
{
    public enum EPlayMode { EditorSimulateMode, OfflinePlayMode, HostPlayMode, WebPlayMode }

    public enum EDefaultBuildPipeline { BuiltinBuildPipeline, ScriptableBuildPipeline, RawFileBuildPipeline }

    public enum EOperationStatus { None, Processing, Succeed, Failed }

    public interface IBuildinQueryServices
    {
        bool Query(string packageName, string fileName, string fileCRC);
    }

    public interface IRemoteServices
    {
        string GetRemoteMainURL(string fileName);
    }

    public abstract class InitializeParameters
    {
        /// <summary>Root of the cache; by default persistentDataPath/yoo.</summary>
        public string SandboxRootDirectory;
    }

    public class HostPlayModeParameters : InitializeParameters
    {
        public IBuildinQueryServices BuildinQueryServices;
        public IRemoteServices RemoteServices;
    }

    public abstract class AsyncOperationBase
    {
        public EOperationStatus Status { get; protected internal set; }
        public string Error { get; protected internal set; }
        public bool IsDone { get { return Status == EOperationStatus.Succeed || Status == EOperationStatus.Failed; } }

        internal abstract void InternalOnStart(string stepName);
        internal abstract void InternalOnUpdate();
        internal virtual void InternalOnAbort() { }

        internal void Fail(string error)
        {
            Error = error;
            Status = EOperationStatus.Failed;
            Debug.LogWarning(error);
        }
    }

    public abstract class GameAsyncOperation : AsyncOperationBase
    {
        internal override void InternalOnStart(string stepName)
        {
            if (stepName == null) OnStart();
            else OnStartByName(stepName);
        }

        internal override void InternalOnUpdate() { OnUpdate(); }
        internal override void InternalOnAbort() { OnAbort(); }

        protected abstract void OnStart();
        protected abstract void OnUpdate();
        protected abstract void OnAbort();

        /// <summary>The project's addition: starts the operation again from the step of that name.</summary>
        protected abstract void OnStartByName(string stepName);
    }

    /// <summary>Runs an action on the first frame after it is started.</summary>
    internal sealed class ActionOperation : AsyncOperationBase
    {
        private readonly Action m_action;

        internal ActionOperation(Action action) { m_action = action; }

        internal override void InternalOnStart(string stepName) { }

        internal override void InternalOnUpdate()
        {
            try
            {
                m_action();
                Status = EOperationStatus.Succeed;
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
        }
    }

    /// <summary>Requests one file of the host and hands its text to the reader.</summary>
    public class HostFileOperation : AsyncOperationBase
    {
        private readonly string m_url;
        private readonly Action<string> m_read;
        private UnityWebRequest m_request;

        internal HostFileOperation(string url, Action<string> read)
        {
            m_url = url;
            m_read = read;
        }

        protected string Text { get; private set; }

        internal override void InternalOnStart(string stepName)
        {
            m_request = UnityWebRequest.Get(m_url);
            m_request.SendWebRequest();
        }

        internal override void InternalOnUpdate()
        {
            if (!m_request.isDone) return;
            try
            {
                if (m_request.error != null) throw new Exception(m_request.error + " : " + m_url);
                Text = m_request.downloadHandler.text;
                m_read(Text);
                Status = EOperationStatus.Succeed;
            }
            catch (Exception e)
            {
                Fail(e.Message);
            }
            m_request.Dispose();
        }

        internal override void InternalOnAbort() { m_request?.Dispose(); }
    }

    public sealed class UpdatePackageVersionOperation : HostFileOperation
    {
        internal UpdatePackageVersionOperation(string url) : base(url, text =>
        {
            if (text.Trim().Length == 0) throw new Exception("Empty package version : " + url);
        })
        {
        }

        public string PackageVersion { get { return Text.Trim(); } }
    }

    internal class PackageBundle
    {
        public string FileName { get; set; }
        public string FileCRC { get; set; }
        public long FileSize { get; set; }
        public string Address { get; set; }
    }

    internal class PackageManifest
    {
        public List<PackageBundle> Bundles { get; set; } = new List<PackageBundle>();
    }

    public class ResourcePackage
    {
        private readonly Dictionary<string, Object> m_assets = new Dictionary<string, Object>();
        private HostPlayModeParameters m_parameters;
        private PackageManifest m_manifest;
        private string m_cacheFolder;

        internal ResourcePackage(string packageName) { PackageName = packageName; }

        public string PackageName { get; private set; }

        /// <summary>Host mode: keeps the remote address and the query service, creates the cache folder.</summary>
        public AsyncOperationBase InitializeAsync(InitializeParameters parameters)
        {
            ActionOperation operation = new ActionOperation(() =>
            {
                // Only host mode is served: any other parameters fail the operation on its first
                // frame, unlike YooAsset, which picks editor-simulate, offline, host or web mode
                // from the parameter type.
                m_parameters = parameters as HostPlayModeParameters;
                if (m_parameters == null || m_parameters.RemoteServices == null || m_parameters.BuildinQueryServices == null)
                {
                    throw new Exception("Host play mode needs the remote and the built-in query services.");
                }
                string root = string.IsNullOrEmpty(parameters.SandboxRootDirectory) ? Application.persistentDataPath + "/yoo" : parameters.SandboxRootDirectory;
                m_cacheFolder = Path.Combine(root, PackageName, "CacheFiles");
                Directory.CreateDirectory(m_cacheFolder);
            });
            YooAssets.Start(operation, null);
            return operation;
        }

        public UpdatePackageVersionOperation UpdatePackageVersionAsync()
        {
            UpdatePackageVersionOperation operation = new UpdatePackageVersionOperation(RemoteURL("PackageManifest_" + PackageName + ".version"));
            YooAssets.Start(operation, null);
            return operation;
        }

        public HostFileOperation UpdatePackageManifestAsync(string packageVersion)
        {
            string url = RemoteURL("PackageManifest_" + PackageName + "_" + packageVersion + ".json");
            HostFileOperation operation = new HostFileOperation(url, text =>
            {
                // The manifest is read as JSON text, unlike YooAsset, which downloads a binary
                // .bytes manifest and checks it against a .hash file.
                m_manifest = JsonSerializer.Deserialize<PackageManifest>(text);
            });
            YooAssets.Start(operation, null);
            return operation;
        }

        /// <summary>A downloader over the manifest's files that are neither cached nor built in.</summary>
        public ResourceDownloaderOperation CreateResourceDownloader(int downloadingMaxNumber, int failedTryAgain)
        {
            List<PackageBundle> files = m_manifest.Bundles.FindAll(b => !IsCached(b) && !m_parameters.BuildinQueryServices.Query(PackageName, b.FileName, b.FileCRC));
            return new ResourceDownloaderOperation(this, files, downloadingMaxNumber, failedTryAgain);
        }

        public AssetHandle LoadAssetSync(string location)
        {
            AssetHandle handle = new AssetHandle();
            LoadAsset(location, handle);
            return handle;
        }

        public AssetHandle LoadAssetAsync(string location)
        {
            AssetHandle handle = new AssetHandle();
            YooAssets.Start(new ActionOperation(() => LoadAsset(location, handle)), null);
            return handle;
        }

        internal string RemoteURL(string fileName) { return m_parameters.RemoteServices.GetRemoteMainURL(fileName); }

        internal string CachePath(PackageBundle bundle) { return Path.Combine(m_cacheFolder, bundle.FileName); }

        private bool IsCached(PackageBundle bundle)
        {
            FileInfo file = new FileInfo(CachePath(bundle));
            return file.Exists && file.Length == bundle.FileSize;
        }

        /// <summary>Loads the asset of that address from its cached file once; later loads share it.</summary>
        private void LoadAsset(string location, AssetHandle handle)
        {
            if (!m_assets.TryGetValue(location, out Object asset))
            {
                PackageBundle bundle = m_manifest?.Bundles.Find(b => b.Address == location);
                if (bundle == null || !IsCached(bundle))
                {
                    string error = bundle == null ? "Not found asset : " + location : "Not found cached file : " + bundle.FileName;
                    Debug.LogError(error);
                    handle.Complete(null, error);
                    return;
                }
                // The file's bytes become a TextAsset whatever type was asked for, unlike
                // YooAsset, which opens the cached file as an AssetBundle and loads the asset from
                // it.
                asset = new TextAsset(File.ReadAllBytes(CachePath(bundle))) { name = location };
                m_assets[location] = asset;
            }
            handle.Complete(asset, null);
        }
    }

    public class ResourceDownloaderOperation : AsyncOperationBase
    {
        public delegate void OnDownloadError(string fileName, string error);
        public delegate void OnDownloadProgress(int totalDownloadCount, int currentDownloadCount, long totalDownloadBytes, long currentDownloadBytes);

        private class Download
        {
            public PackageBundle bundle;
            public UnityWebRequest request;
            public int tries;
        }

        private readonly ResourcePackage m_package;
        private readonly List<Download> m_waiting = new List<Download>();
        private readonly List<Download> m_running = new List<Download>();
        private readonly int m_maxNumber;
        private readonly int m_failedTryAgain;
        private long m_finishedBytes;

        internal ResourceDownloaderOperation(ResourcePackage package, List<PackageBundle> files, int downloadingMaxNumber, int failedTryAgain)
        {
            m_package = package;
            m_maxNumber = Math.Max(1, downloadingMaxNumber);
            m_failedTryAgain = failedTryAgain;
            foreach (PackageBundle bundle in files)
            {
                m_waiting.Add(new Download { bundle = bundle });
                TotalDownloadBytes += bundle.FileSize;
            }
            TotalDownloadCount = files.Count;
        }

        public int TotalDownloadCount { get; private set; }
        public long TotalDownloadBytes { get; private set; }
        public int CurrentDownloadCount { get; private set; }
        public long CurrentDownloadBytes { get; private set; }
        public OnDownloadError OnDownloadErrorCallback { get; set; }
        public OnDownloadProgress OnDownloadProgressCallback { get; set; }

        public void BeginDownload()
        {
            if (Status == EOperationStatus.None) YooAssets.Start(this, null);
        }

        internal override void InternalOnStart(string stepName) { }

        internal override void InternalOnUpdate()
        {
            int count = CurrentDownloadCount;
            foreach (Download d in m_running.ToArray())
            {
                if (!d.request.isDone) continue;
                m_running.Remove(d);
                string temp = m_package.CachePath(d.bundle) + ".temp";
                string error = d.request.error;
                d.request.Dispose();
                if (error == null && new FileInfo(temp).Length != d.bundle.FileSize) error = "File size mismatch : " + d.bundle.FileName;
                if (error == null)
                {
                    File.Move(temp, m_package.CachePath(d.bundle), true);
                    CurrentDownloadCount++;
                    m_finishedBytes += d.bundle.FileSize;
                }
                else if (d.tries++ < m_failedTryAgain)
                {
                    m_waiting.Insert(0, d);
                }
                else
                {
                    InternalOnAbort();
                    Fail("Failed to download file : " + d.bundle.FileName + " (" + error + ")");
                    OnDownloadErrorCallback?.Invoke(d.bundle.FileName, error);
                    return;
                }
            }
            while (m_running.Count < m_maxNumber && m_waiting.Count > 0)
            {
                Download d = m_waiting[0];
                m_waiting.RemoveAt(0);
                d.request = new UnityWebRequest(m_package.RemoteURL(d.bundle.FileName), "GET") { downloadHandler = new DownloadHandlerFile(m_package.CachePath(d.bundle) + ".temp") };
                d.request.SendWebRequest();
                m_running.Add(d);
            }
            long bytes = m_finishedBytes;
            foreach (Download d in m_running) bytes += (long)d.request.downloadedBytes;
            if (bytes != CurrentDownloadBytes || count != CurrentDownloadCount)
            {
                CurrentDownloadBytes = bytes;
                OnDownloadProgressCallback?.Invoke(TotalDownloadCount, CurrentDownloadCount, TotalDownloadBytes, CurrentDownloadBytes);
            }
            if (m_running.Count == 0 && m_waiting.Count == 0) Status = EOperationStatus.Succeed;
        }

        internal override void InternalOnAbort()
        {
            foreach (Download d in m_running) d.request.Dispose();
            m_running.Clear();
            m_waiting.Clear();
        }
    }

    public abstract class HandleBase
    {
        protected readonly TaskCompletionSource<bool> m_done = new TaskCompletionSource<bool>();

        public bool IsDone { get { return m_done.Task.IsCompleted; } }
        public Task Task { get { return m_done.Task; } }
    }

    public sealed class AssetHandle : HandleBase
    {
        private Object m_asset;
        private bool m_released;

        /// <summary>The loaded asset; null when loading failed or the handle was released.</summary>
        public Object AssetObject { get { return m_released ? null : m_asset; } }
        public string LastError { get; private set; }

        internal void Complete(Object asset, string error)
        {
            m_asset = asset;
            LastError = error;
            m_done.TrySetResult(true);
        }

        /// <summary>
        /// Release only hides the asset from this handle: the asset stays in the package's table
        /// and is never unloaded, unlike YooAsset, which counts handles per asset and frees it
        /// through UnloadUnusedAssets once none remain.
        /// </summary>
        public void Release() { m_released = true; }
    }

    /// <summary>The hidden object whose Update runs YooAsset's operations, as YooAsset's driver does.</summary>
    internal class YooAssetsDriver : MonoBehaviour
    {
        private void Update() { YooAssets.Update(); }
    }

    public static class YooAssets
    {
        private static readonly List<AsyncOperationBase> s_operations = new List<AsyncOperationBase>();
        private static readonly Dictionary<string, ResourcePackage> s_packages = new Dictionary<string, ResourcePackage>();
        private static ResourcePackage s_defaultPackage;
        private static GameObject s_driver;

        public static void Initialize()
        {
            if (s_driver != null)
            {
                Debug.LogWarning("YooAssets is initialized !");
                return;
            }
            s_operations.Clear();
            s_driver = new GameObject("[YooAssets]");
            s_driver.AddComponent<YooAssetsDriver>();
            Object.DontDestroyOnLoad(s_driver);
        }

        /// <summary>Aborts the running operations and forgets the packages.</summary>
        public static void Destroy()
        {
            foreach (AsyncOperationBase operation in s_operations.ToArray())
            {
                if (!operation.IsDone) operation.InternalOnAbort();
            }
            s_operations.Clear();
            s_packages.Clear();
            s_defaultPackage = null;
            if (s_driver != null) Object.Destroy(s_driver);
            s_driver = null;
        }

        public static void StartOperation(GameAsyncOperation operation) { Start(operation, null); }

        /// <summary>The project's addition: (re)starts the operation from the step of that name.</summary>
        public static void StartOperationByName(GameAsyncOperation operation, string name) { Start(operation, name); }

        internal static void Start(AsyncOperationBase operation, string stepName)
        {
            if (!s_operations.Contains(operation)) s_operations.Add(operation);
            operation.Status = EOperationStatus.Processing;
            operation.Error = null;
            operation.InternalOnStart(stepName);
        }

        internal static void Update()
        {
            foreach (AsyncOperationBase operation in s_operations.ToArray())
            {
                if (!operation.IsDone) operation.InternalOnUpdate();
            }
            s_operations.RemoveAll(operation => operation.IsDone);
        }

        public static ResourcePackage CreatePackage(string packageName)
        {
            ResourcePackage package = new ResourcePackage(packageName);
            s_packages.Add(packageName, package);
            return package;
        }

        public static ResourcePackage TryGetPackage(string packageName)
        {
            s_packages.TryGetValue(packageName, out ResourcePackage package);
            return package;
        }

        public static void SetDefaultPackage(ResourcePackage package) { s_defaultPackage = package; }

        public static AssetHandle LoadAssetSync(string location) { return DefaultPackage.LoadAssetSync(location); }

        public static AssetHandle LoadAssetAsync(string location) { return DefaultPackage.LoadAssetAsync(location); }

        private static ResourcePackage DefaultPackage
        {
            get
            {
                if (s_defaultPackage == null) throw new Exception("Default package is null. Please use SetDefaultPackage !");
                return s_defaultPackage;
            }
        }
    }
}
