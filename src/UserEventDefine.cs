/*
 * Declares data-free event messages for the UniEvent bus. Each nested class implements
 * IEventMessage and offers a static SendEventMessage that builds a new instance and sends it.
 * Listeners therefore tell these events apart by message type alone.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UniFramework.Event;

public class UserEventDefine
{
    /// <summary>
    /// 尝试初始化资源包
    /// </summary>
    public class UserTryInitialize : IEventMessage
    {
        /// <summary>
        /// Each call sends a new instance that carries no fields, so nothing has to be set before
        /// sending.
        /// </summary>
        public static void SendEventMessage()
        {
            UniEvent.SendMessage(new UserTryInitialize());
        }
    }

    /// <summary>
    /// 开始下载WEB文件
    /// </summary>
    public class UserBeginDownloadWebFiles : IEventMessage
    {
        public static void SendEventMessage()
        {
            UniEvent.SendMessage(new UserBeginDownloadWebFiles());
        }
    }

    /// <summary>
    /// 尝试更新资源版本
    /// </summary>
    public class UserTryUpdatePackageVersion : IEventMessage
    {
        public static void SendEventMessage()
        {
            UniEvent.SendMessage(new UserTryUpdatePackageVersion());
        }
    }

    /// <summary>
    /// 尝试更新补丁清单
    /// </summary>
    public class UserTryUpdatePatchManifest : IEventMessage
    {
        public static void SendEventMessage()
        {
            UniEvent.SendMessage(new UserTryUpdatePatchManifest());
        }
    }

    /// <summary>
    /// 尝试下载WEB文件
    /// </summary>
    public class UserTryDownloadWebFiles : IEventMessage
    {
        public static void SendEventMessage()
        {
            UniEvent.SendMessage(new UserTryDownloadWebFiles());
        }
    }
}
