/*
 * Reads the client settings file on first use and answers string and integer lookups by section
 * and key, with a default for keys that are absent. Init also caches the run type, login type and
 * shown version from the main section. The per-run-type getters look up the section named run_
 * plus the type number, so each run type has its own server addresses and test user.
 */
using Common.Util;

namespace Happy_BuYu.GlobalVO
{
    /// <summary>
    /// The client settings (Resources/CenterConfig): run type, channel, folders, and the server
    /// addresses of each run type in the section "run_&lt;type&gt;".
    /// </summary>
    public class BY_CenterConfig
    {
        public const string CONFIG_PATH = "CenterConfig";

        private static ConfFileReader m_reader;

        public static int mb_run_type;
        public static int login_type;
        public static string show_version = "";

        public static void Init()
        {
            m_reader = new ConfFileReader();
            byte[] content = BY_GlobalMethod.GetFileContent(CONFIG_PATH);
            // Without content, Load is skipped and the reader keeps no settings.
            if (content != null)
            {
                m_reader.Load(content);
            }
            // These three values are read once here and are not refreshed by later lookups.
            mb_run_type = GetInt("main", "mb_run_type", 0);
            login_type = GetInt("main", "login_type", 0);
            show_version = GetString("main", "show_version", "");
        }

        public static string GetString(string section, string key, string dfValue)
        {
            // Any lookup made before Init runs Init first; calling Init again replaces the reader
            // and reads the file again.
            if (m_reader == null)
            {
                Init();
            }
            return m_reader.GetString(section, key, dfValue);
        }

        public static int GetInt(string section, string key, int dfValue)
        {
            if (m_reader == null)
            {
                Init();
            }
            return m_reader.GetInt(section, key, dfValue);
        }

        private static string RunSection(int runType)
        {
            // Example: run type 2 reads the section "run_2".
            return "run_" + runType;
        }

        public static string GetWebUrl(int runType) { return GetString(RunSection(runType), "web_url", ""); }
        public static string GetBackUrl(int runType) { return GetString(RunSection(runType), "back_url", ""); }
        public static string GetInterfaceUrl(int runType) { return GetString(RunSection(runType), "interface_url", ""); }
        public static string GetFriendUrl(int runType) { return GetString(RunSection(runType), "friend_url", ""); }
        public static string GetLuckyUrl(int runType) { return GetString(RunSection(runType), "lucky_url", ""); }
        public static string GetSuperTaskUrl(int runType) { return GetString(RunSection(runType), "super_task_url", ""); }
        public static string GetInfullUrl(int runType) { return GetString(RunSection(runType), "infull_url", ""); }
        public static string GetDownloadUrl(int runType) { return GetString(RunSection(runType), "download_url", ""); }
        public static string GetUpdateUrl(int runType) { return GetString(RunSection(runType), "update_url", ""); }
        /// <summary>
        /// Integer keys pass 0 and string keys pass an empty string as their default.
        /// </summary>
        public static int GetTestUserId(int runType) { return GetInt(RunSection(runType), "test_user_id", 0); }
        public static string GetTestUserToken(int runType) { return GetString(RunSection(runType), "test_user_token", ""); }
        public static string GetTestUserIp(int runType) { return GetString(RunSection(runType), "test_user_ip", ""); }
        public static int GetTestUserPort(int runType) { return GetInt(RunSection(runType), "test_user_port", 0); }
    }
}
