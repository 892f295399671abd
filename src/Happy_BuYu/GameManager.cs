using UnityEngine;

namespace Happy_BuYu
{
    /// <summary>
    /// Holds the behaviour of the running scene (InstallerEntry or BY_LoginMain).
    /// </summary>
    public class GameManager
    {
        private static GameManager m_instance;

        public static GameManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    // 直接从登录场景启动时也要先读配置
                    Global.Init();
                    m_instance = new GameManager();
                }
                return m_instance;
            }
        }

        public MonoBehaviour Behaviour { get; set; }
    }

    /// <summary>
    /// Run type of BY_CenterServerManage.m_iRunType in which the Poco test driver is kept; it is
    /// none of the run types 0-4 that BY_CenterServerManage describes.
    /// </summary>
    public enum RunEnum
    {
        DEBUG_WRITE = 5,
    }
}
