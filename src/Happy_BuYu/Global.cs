/*
 * Holds static state shared by the installer and the login scene: login results, channel,
 * installer and test flags, and paths. Init reads the settings once. It loads the server settings,
 * derives the resource root and the prefs folder, and copies the channel switches into
 * ChannelUntil. GetReourceRoot calls Init, so the root is never read unset. Login code writes the
 * user id and token that RunExe passes to a started program. AppUpdate holds the switches that the
 * version reply sets for the run.
 */
using System;
using System.Diagnostics;
using System.IO;
using Happy_BuYu.GlobalVO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Happy_BuYu
{
    /// <summary>
    /// State shared by the installer and the login scene, and the settings they read.
    /// </summary>
    public class Global
    {
        // 登录信息
        public static int m_iUserId;
        public static string m_szUserToken = "";
        public static string m_agentName = "";
        public static int m_loginType;
        public static string loginPhoneNumber = "";
        public static string smscode = "";
        public static string loginwxCode20 = "";
        public static string loginwxCodeOther = "";
        public static bool m_bCallAuthenRes;
        public static bool g_bIsLoadRes;

        // 渠道
        public static string agentId = "";
        public static string g_iDirectChannel = "";

        // 安装器
        public static string LaunchVersion = "";
        public static LaunchState CurrLaunchState = LaunchState.Verify;
        public static bool isQuitApp;
        public static bool IsDownloadAll;

        // 测试环境
        public static bool IsTestEve;
        public static int CurrChannel;
        public static bool IsUserSelfServer;
        public static bool IsLocalTest;
        public static bool IsTestSelectResDownload;
        public static string resDownloadFile = "A";

        public static string g_PlayerPrefsFolderPath = "";
        public static string g_PlayerPrefsFilePath = "";

        private static string m_resourceRoot;
        /// <summary>
        /// Guards Init so the settings are read once per run.
        /// </summary>
        private static bool m_bInit;

        /// <summary>
        /// Reads the settings once: run type and server addresses, channel, folders.
        /// </summary>
        public static void Init()
        {
            if (m_bInit)
            {
                return;
            }
            // Set before loading, so a call to Init made while the settings load returns at once
            // instead of loading twice.
            m_bInit = true;
            BY_CenterServerManage.LoadFile();

            IsTestEve = BY_CenterConfig.GetInt("main", "test_eve", 0) == 1;
            LaunchVersion = BY_CenterServerManage.m_fClientVersion;
            string root = Path.Combine(Path.GetDirectoryName(Application.dataPath), BY_CenterConfig.GetString("main", "res_root", "."));
            // Example: with the data folder at C:/Game/App_Data and res_root "res", the root is
            // C:/Game/res, with forward slashes and no trailing slash, and the default prefs
            // folder beside it is C:/Game/Prefs.
            m_resourceRoot = Path.GetFullPath(root).Replace('\\', '/').TrimEnd('/');
            // 放在资源根目录旁边，修复（清空资源根目录）时不被删除
            g_PlayerPrefsFolderPath = Path.GetDirectoryName(m_resourceRoot).Replace('\\', '/') + "/" + BY_CenterConfig.GetString("main", "prefs_folder", "Prefs");
            g_PlayerPrefsFilePath = BY_CenterConfig.GetString("main", "prefs_file", "prefs.dat");

            ChannelUntil.bIsSelfSupport = BY_CenterConfig.GetInt("channel", "self_support", 0) == 1;
            ChannelUntil.channelName = BY_CenterConfig.GetString("channel", "channel_name", "");
            ChannelUntil.iIsPhoneLogin = BY_CenterConfig.GetInt("channel", "phone_login", 0);
            ChannelUntil.iIsWeiXinLogin = BY_CenterConfig.GetInt("channel", "weixin_login", 0);
            ChannelUntil.iIsShowPhone = BY_CenterConfig.GetInt("channel", "show_phone", 0);
            ChannelUntil.iIsNewLogin = BY_CenterConfig.GetInt("channel", "new_login", 0);
            agentId = BY_CenterConfig.GetString("channel", "agent_id", "");
            g_iDirectChannel = BY_CenterConfig.GetString("channel", "direct_channel", "");
        }

        /// <summary>
        /// 安装目录下的资源根目录
        /// </summary>
        public static string GetReourceRoot()
        {
            // Calling Init here lets the root be read before any explicit initialisation.
            Init();
            return m_resourceRoot;
        }

        public static string GetRemoteUpdateURL()
        {
            return BY_CenterServerManage.GetUpdateUrl();
        }

        public static string GetRemoteDownloadURL()
        {
            return BY_CenterServerManage.GetDownLoadUrl();
        }

        public static string GetInterfaceURL()
        {
            // The address comes from the settings section of the current run type.
            return BY_CenterConfig.GetInterfaceUrl(BY_CenterServerManage.m_iRunType);
        }

        /// <summary>
        /// Seconds since 1970 (UTC).
        /// </summary>
        public static long GetTotalSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Starts a program with the player's id, token and agent name as its arguments.
        /// </summary>
        public static void RunExe(string path)
        {
            try
            {
                if (!OperatingSystem.IsWindows())
                {
                    // 下载的程序（新安装器）在这里要有执行权限才能启动
                    File.SetUnixFileMode(path, File.GetUnixFileMode(path) | UnixFileMode.UserExecute);
                }
                ProcessStartInfo info = new ProcessStartInfo(path)
                {
                    UseShellExecute = false,
                    WorkingDirectory = Path.GetDirectoryName(path),
                };
                // ArgumentList passes each value as a separate argument, so spaces in the token or
                // agent name do not split it.
                info.ArgumentList.Add(m_iUserId.ToString());
                info.ArgumentList.Add(m_szUserToken);
                info.ArgumentList.Add(m_agentName);
                // Errors are only logged; the caller is not told whether the program started.
                Process.Start(info);
            }
            catch (Exception e)
            {
                Debug.LogError("RunExe " + path + " failed: " + e.Message);
            }
        }

        public static void OpenCustomerServiceAgent()
        {
            // Opens the customer service address from the settings, with an empty string as the
            // default.
            Application.OpenURL(BY_CenterConfig.GetString("main", "customer_service_url", ""));
        }

        /// <summary>
        /// The account of the login scene starts as the test user of the settings.
        /// </summary>
        public static void InitAccountInfo()
        {
            // Overwrites any earlier login with the test user from the server settings.
            m_iUserId = BY_CenterServerManage.m_iUserId;
            m_szUserToken = BY_CenterServerManage.m_szUserToken;
        }
    }

    /// <summary>
    /// What the version reply switches on for this run.
    /// </summary>
    public class AppUpdate
    {
        /// <summary>
        /// Set from the version reply in FilesUseable, where a value of 1 means true.
        /// </summary>
        public static bool isDotUseLogin;
        public static bool isDotUseYooDownload;
        /// <summary>
        /// Module names from the reply's list separated by '|'; the list is empty until that reply
        /// is read.
        /// </summary>
        public static System.Collections.Generic.List<string> moduleNameArray = new System.Collections.Generic.List<string>();
    }
}
