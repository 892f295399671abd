/*
 * Holds process-wide static settings for channels and for the web center servers. LoadFile reads
 * the center configuration once through BY_CenterConfig. It copies the run type, login type,
 * version and the test user's id, token, address and port into static fields. The URL getters then
 * pick addresses from BY_CenterConfig, or use fixed values, according to that run type. Until
 * LoadFile has run the run type is 0, so GetWebUrl and GetWebMainUrl return empty strings. Static
 * maps of room lists, keyed by an int, are also kept here for other code to share.
 */
using System;
using System.Net.Sockets;
using System.Timers;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;
using UnityEngine;
using New.PBMessage;
using Happy_BuYu.Lobby;
using New.PokerUtil;
using Happy_BuYu.UITool;
using Happy_BuYu.Common;
using Happy_BuYu;
using DG.Tweening;
using Happy_BuYu.GlobalVO;

namespace Happy_BuYu.GlobalVO
{
    /// <summary>
    /// 渠道ID不要使用枚举，不能唯一表达渠道中定义的内容
    /// </summary>
    public class ChannelUntil
    {
        public static bool bIsSelfSupport;
        public static string channelName;
        public static int selfPid = 0;
        public static int iIsPhoneLogin = 0;          //0 表示不是强制调用手机号登录     1表示强制切换手机号登录界面
        public static int iIsNewLogin = 0;            //0 表示走以前流程               1走新流程
        internal static int iIsShowPhone = 0;         //0 表示没有苹果审核版      1表示有过一次苹果审核版
        public static int iIsWeiXinLogin = 0;         //0 不显示扫码登录
        public static bool IsSelfSupport()
        {
            return bIsSelfSupport;
        }

        public static string GetChannelNum()
        {
            return channelName;
        }
    }

    /// <summary>
    /// The ids are plain static ints rather than an enum or constants, so any code may reassign
    /// them.
    /// </summary>
    public class ChannelTypeID
    {
        public ChannelTypeID() { }
        public static int BAI_DU_XIAN_SHUO = 10202;
        public static int IQIYI = 11200;
    }

    // WEB服务器管理类
    public class BY_CenterServerManage
    {
        /// <summary>
        /// Set on the first LoadFile call, so the configuration is parsed at most once per process.
        /// </summary>
        static bool m_bReadManConfFile = false;
        static bool m_bLoadAllConf = false;

        // 运行类型( 0:发布, 1:产品研发阶段实时部署测试,
        //            2:测试用常用服务器以及本地Json配置决定,3illusive--实时的服务器地址 4illusive--Android标准渠道服务器地址)

        public static int m_iRunType = 0;

        #region 运行时间
        // 运行时间
        public enum RUN_TIME
        {
            WINDOWS = 0,
            ANDROID = 4,
            IOS = 5,
        }

        public enum INFULL_TYPE
        {
            POKER = 0,
            TENCENT = 1,
            ChinaMobile = 25,   // 中国移动
            ChinaUnicom = 20,   // 中国联通
            ChinaTelecom = 38,   // 中国电信
            Alipay = 21,    // 支付宝
            Apple = 55,
        }
        #endregion

        public static RUN_TIME m_runTime = RUN_TIME.WINDOWS;
        public static int m_iUserId = 0;
        public static string m_szUserToken = "";
        public static string m_s_strServerIP = "";
        public static int m_s_iPort = 0;
        public static string m_fClientVersion = "";
        // 获取渔场登陆中心所需信息
        public static string iUrl = "";
        #region 加载WEB配置文件

        /// <summary>
        /// The flag is raised before BY_CenterConfig.Init runs, so later calls do nothing even if
        /// that first call threw. Every call that returns gives true.
        /// </summary>
        public static bool LoadFile()
        {
            if (!m_bReadManConfFile)
            {
                m_bReadManConfFile = true;
                //读取web管理配置文件
                BY_CenterConfig.Init();

                ParseInfo();
            }
            return true;

        }

        #region 解析配置文件

        /// <summary>
        /// The run type is read first because the test user's id, token, address and port are all
        /// looked up by it.
        /// </summary>
        private static void ParseInfo()
        {
            m_iRunType = BY_CenterConfig.mb_run_type;
            m_iLoginType = BY_CenterConfig.login_type;
            m_fClientVersion = BY_CenterConfig.show_version;
            m_iUserId = BY_CenterConfig.GetTestUserId(m_iRunType);
            m_szUserToken = BY_CenterConfig.GetTestUserToken(m_iRunType);
            m_s_strServerIP = BY_CenterConfig.GetTestUserIp(m_iRunType);
            m_s_iPort = BY_CenterConfig.GetTestUserPort(m_iRunType);
        }
        #endregion
        #endregion

        #region 获取WEB服务器地址
        // 获取WEB服务器地址
        public static string GetWebUrl(bool pet = false)
        {
            // Run types outside 1 to 3, such as 0 and 4, fall through and return this empty
            // string.
            string netUrl = "";
            if (m_iRunType >= 1 && m_iRunType <= 3)
            {
                // The checks run in order. Run type 3 with the direct channel gets a fixed
                // address, even when pet is true. Next, pet with run type 3 gets its own fixed
                // address. Otherwise run types 1 and 2 use the configured address, and run type 3
                // prefers iUrl when it holds more than ten characters.
                if (m_iRunType == 3 && Global.agentId == Global.g_iDirectChannel)
                {
                    netUrl = "http://direct.game-server.example/data/handleMsg.do?hex=";
                }
                else if (pet && m_iRunType == 3)
                {
                    netUrl = "http://pet.game-server.example/data/handleMsg.do?hex=";
                }
                else
                {
                    if (m_iRunType == 3 && iUrl.Length > 10)
                    {
                        return iUrl;
                    }
                    return BY_CenterConfig.GetWebUrl(m_iRunType);
                }
            }
            return netUrl;
        }

        public static string GetWebUrl(int iIndex)
        {
            return BY_CenterConfig.GetWebUrl(m_iRunType);
        }

        public static string GetLobbyWebUrl()
        {
            return "";
        }

        /// <summary>
        /// Set from the configuration's login type in ParseInfo.
        /// </summary>
        public static int m_iLoginType;

        public static string GetWebMainUrl()
        {
            string url = GetWebUrl(false);
            // Run types without a web address (0 and 4) have no main address either.
            if (url.Length <= 7) return "";
            url = url.Substring(7);
            // The main address is what comes before "/data", else the server's root.
            int index = url.IndexOf("/data");
            if (index < 0) index = url.IndexOf('/');
            return "http://" + (index < 0 ? url : url.Substring(0, index));
        }
        #endregion

        public static string GetIosInfullUrl()
        {
            return "";
        }

        public static string GetWebBackUrl()
        {
            return BY_CenterConfig.GetBackUrl(m_iRunType);
        }
        // 获取好友曝光网页网址
        public static string GetWebFriendUrl()
        {
            return BY_CenterConfig.GetFriendUrl(m_iRunType);
        }

        // 获取任务系统web地址
        public static string GetUpdateAssetUrl()
        {
            return "";
        }

        // 获取新幸运转盘activity.do接口地址
        public static string GetNewLuckyUrl()
        {
            return BY_CenterConfig.GetLuckyUrl(m_iRunType);
        }

        // 获取新手任务系统的web地址
        public static string GetSuperTaskUrl()
        {
            return BY_CenterConfig.GetSuperTaskUrl(m_iRunType);
        }

        // 获取配置文件地址
        public static string GetConfUrl()
        {
            return "";
        }

        /// <summary>
        /// 获取玩家ID和Token等信息
        /// </summary>
        /// <param name="iUserId"></param>
        /// <param name="strUserToken"></param>
        public static void GetUserInfo(ref int iUserId, ref string strUserToken)
        {
            iUserId = m_iUserId;
            strUserToken = m_szUserToken;
        }

        // 获取运行类型
        public static int GetRunType()
        {
            return m_iRunType;
        }

        // 获取充值地址
        public static string GetInfullUrl()
        {
            return BY_CenterConfig.GetInfullUrl(m_iRunType);
        }

        // 获取下载地址
        public static string GetDownLoadUrl()
        {
            return BY_CenterConfig.GetDownloadUrl(m_iRunType);
        }

        // 获取升级地址
        public static string GetUpdateUrl()
        {
            return BY_CenterConfig.GetUpdateUrl(m_iRunType);
        }

        /// <summary>
        /// Each map groups room lists under an int key; no code in this class fills or reads these
        /// maps.
        /// </summary>
        public static Dictionary<int, List<FishLobbyInfoDef>> m_mapFishLobbyInfo = new Dictionary<int, List<FishLobbyInfoDef>>();

        public static Dictionary<int, List<FishLobbyInfoDef>> m_mapFishLobbyChooseInfo = new Dictionary<int, List<FishLobbyInfoDef>>();

        public static Dictionary<int, List<FishLobbyInfoDef>> m_mapSmallGameInfo = new Dictionary<int, List<FishLobbyInfoDef>>();
        /// <summary>
        /// 选场服信息
        /// </summary>
        public static Dictionary<int, List<FishLobbyInfoDef>> m_mapChooseCenterInfo = new Dictionary<int, List<FishLobbyInfoDef>>();
        /// <summary>
        /// 公会服务器信息
        /// </summary>
        public static Dictionary<int, List<FishLobbyInfoDef>> m_mapGuildServerInfo = new Dictionary<int, List<FishLobbyInfoDef>>();
        public static bool m_bInit = false;
    }
}
