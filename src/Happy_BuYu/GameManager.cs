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
    /// Run types of BY_CenterServerManage.m_iRunType (0 release, 1 local, 2 test, 3 live, 4 debug).
    /// </summary>
    public enum RunEnum
    {
        RELEASE = 0,
        LOCAL = 1,
        TEST = 2,
        ONLINE = 3,
        DEBUG_WRITE = 4,
    }
}
