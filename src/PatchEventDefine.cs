/*
 * Messages that PatchOperation posts through UniEvent to report step tips, failures, the files
 * found, per-package download progress and completion.
 */
using UniFramework.Event;

public class PatchEventDefine
{
    public class InitializeFailed : IEventMessage { }

    public class PatchStatesChange : IEventMessage
    {
        public string Tips;
    }

    public class FoundUpdateFiles : IEventMessage
    {
        public int TotalCount;
        /// <summary>
        /// The sum over the downloaders of both the main and the sound package.
        /// </summary>
        public long TotalSizeBytes;
    }

    public class DownloadProgressUpdate : IEventMessage
    {
        public int CurrentDownloadCount;
        public long CurrentDownloadSizeBytes;
    }

    /// <summary>
    /// Same shape as DownloadProgressUpdate, but sent for the sound package.
    /// </summary>
    public class DownloadProgressUpdateSound : IEventMessage
    {
        public int CurrentDownloadCount;
        public long CurrentDownloadSizeBytes;
    }

    public class PackageVersionUpdateFailed : IEventMessage { }

    public class PatchManifestUpdateFailed : IEventMessage { }

    public class WebFileDownloadFailed : IEventMessage
    {
        public string FileName;
    }

    public class DownloadOver : IEventMessage { }
}
