// Stand-in for YooAsset 2.1: the members the game calls.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace YooAsset
{
    public enum EPlayMode { EditorSimulateMode, OfflinePlayMode, HostPlayMode, WebPlayMode }

    public enum EDefaultBuildPipeline { BuiltinBuildPipeline, ScriptableBuildPipeline, RawFileBuildPipeline }

    public interface IBuildinQueryServices
    {
        bool Query(string packageName, string fileName, string fileCRC);
    }

    public abstract class GameAsyncOperation
    {
        protected abstract void OnStart();
        protected abstract void OnUpdate();
        protected abstract void OnAbort();
    }

    public abstract class HandleBase
    {
        protected readonly TaskCompletionSource<bool> m_done = new TaskCompletionSource<bool>();

        public bool IsDone { get { return m_done.Task.IsCompleted; } }
        public Task Task { get { return m_done.Task; } }
    }

    public sealed class AssetHandle : HandleBase
    {
        public UnityEngine.Object AssetObject { get; internal set; }

        public void Release() { }
    }

    public static class YooAssets
    {
        public static void Initialize() { }
        public static void Destroy() { }
        public static void StartOperation(GameAsyncOperation operation) { }
        public static void StartOperationByName(GameAsyncOperation operation, string name) { }
        public static AssetHandle LoadAssetSync(string location) { return new AssetHandle(); }
        public static AssetHandle LoadAssetAsync(string location) { return new AssetHandle(); }
    }
}
