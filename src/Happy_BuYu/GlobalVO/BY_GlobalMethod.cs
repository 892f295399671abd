/*
 * Defines the record for one game room's server details and a set of static helpers used across
 * the client. Init sets frame rate, quality and ambient light per platform, then sizes the window
 * on the Windows player. Other helpers read byte files from Unity Resources or from disk, star out
 * blocked words and name endings, and pack two 32-bit values into one long. The helpers keep no
 * state of their own; SetResolution only reads BY_CenterServerManage's run type.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Timers;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Imaging;
using UnityEngine;
using New.PBMessage;
using Happy_BuYu.Lobby;
using New.PokerUtil;
using Happy_BuYu.UITool;
using Happy_BuYu.Common;
using Happy_BuYu;
using DG.Tweening;

namespace Happy_BuYu.GlobalVO
{
    // 场信息定义
    public class FishLobbyInfoDef
    {
        public int iServerId;
        // interface 端口
        public int iServerPort;
        // interface 端口
        public int iIntranetPort;
        // 房间号
        public int iRoomId;
        // 进场最低限额
        public Int64 iMinMoneyLimit;
        // 进场最高限额
        public Int64 iMaxMoneyLimit;
        // 默认选中场
        public Int16 sChecked;
        // 是否是免费场
        public Int16 sIfFreeRoom;
        // 场倍率
        public Int32 iBasePoint;

        public Int32 iBegineTime;

        public Int32 iEndTime;

        public Int16 sRoomOnLineNum;
        // 配置文件中解析 VIP 类型
        public sbyte[] szVipType = new sbyte[50];

        public string szServerIp = "";
        public string szIntranetIp = "";
    }

    // 通用的一些工具类
    public class BY_GlobalMethod
    {
		#region 初始化

        public static void Init()
        {
            // 设置帧数
            SetDesignInfo();
            // 设置分辨率
            SetResolution();
        }

        
        /// <summary>
        /// The Windows editor and player get 60 frames per second, quality level 3 and a mid-gray
        /// ambient light. Every other platform gets 40 frames per second, level 0 and white.
        /// </summary>
        public static void SetDesignInfo()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // 设置最大帧数
                Application.targetFrameRate = 60;
                // 画质设置
                QualitySettings.SetQualityLevel(3, false);
                // 设置环境背景
                RenderSettings.ambientLight = new UnityEngine.Color(0.49803922f, 0.49803922f, 0.49803922f, 1f);
            }
            else
            {
                // 设置最大帧数
                Application.targetFrameRate = 40;
                // 画质设置
                QualitySettings.SetQualityLevel(0, false);
                // 设置环境背景
                RenderSettings.ambientLight = new UnityEngine.Color(1, 1, 1, 1);
            }
        }


        /// <summary>
        /// Only the Windows player is resized. The first tier that the monitor exceeds in both
        /// width and height wins, and exact 1440x900 and 1366x768 screens are handled separately.
        /// For 1920x1080 the 1800 tier fails because 1080 is not above 1080, so the window becomes
        /// 1440x862.
        /// </summary>
        public static void SetResolution()
        {
            // Windows PC case 
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // 设置窗口运行
                Application.runInBackground = true;
                // 画质设置
                QualitySettings.SetQualityLevel(3, false);
                // 用户进行设置
                // 获取用户设置的分辨率
                int cx = UnityWindowMsg.GetSystemMetrics(UnityWindowMsg.SM_CXSCREEN);
                int cy = UnityWindowMsg.GetSystemMetrics(UnityWindowMsg.SM_CYSCREEN);
                if (cx > 2000 && cy > 1200)
                {
                    Screen.SetResolution(2000, 1200, false);
                }
                else if (cx > 1800 && cy > 1080)
                {
                    Screen.SetResolution(1800, 1080, false);
                }
                else if (cx > 1440 && cy > 900)
                {
                    Screen.SetResolution(1440, 862, false);
                }
                else if (cx == 1440 && cy == 900)
                {
                    Screen.SetResolution(1280, 766, false);
                }
                else if (cx > 1366 && cy > 768)
                {
                    Screen.SetResolution(1200, 720, false);
                }
                else if (cx == 1366 && cy == 768)
                {
                    Screen.SetResolution(1159, 695, false);
                }
                else
                {
                    Screen.SetResolution(1024, 614, false);
                }

                // 测试服的窗口大小可以设置
                if (BY_CenterServerManage.m_iRunType == 2)
                {
                    int defaultX = Screen.width;
                    int defaultY = Screen.height;
                    try
                    {
                        string[] resolution = PlayerPrefs.GetString("TestScreenResolution", "").Split('*');
                        if (2 == resolution.Length)
                        {
                            Screen.SetResolution(int.Parse(resolution[0]), int.Parse(resolution[1]), false);
                        }
                    }
                    catch (System.Exception)
                    {
                        Screen.SetResolution(defaultX, defaultY, false);
                    }
                }
            }
        }
        
        #endregion


        #region 文件操作相关

        /// <summary>
        /// The bytes are copied out before the asset is unloaded, so the caller's array outlives
        /// the TextAsset. A missing or empty asset gives null and an error log.
        /// </summary>
        public static byte[] GetFileContent(string strFilePath)
        {
            byte[] result = null;
            TextAsset ta = Resources.Load(strFilePath, typeof(TextAsset)) as TextAsset;
            if (null != ta)
            {
                if (0 < ta.bytes.Length)
                {
                    result = new byte[ta.bytes.Length];
                    Array.Copy(ta.bytes, result, result.Length);
                }
                Resources.UnloadAsset(ta);
            }

            if (null == result)
            {
                Debug.LogError(string.Format("{0}---read fail", strFilePath));
            }
            return result;
        }

        /// <summary>
        /// FileMode.Open throws when the file does not exist; an empty file gives null.
        /// </summary>
        public static byte[] GetFileContentNoResource(string strFilePath)
        {
            byte[] result = null;
            using (FileStream fs = File.Open(strFilePath, FileMode.Open, FileAccess.Read))
            {
                if (0 < fs.Length)
                {
                    result = new byte[fs.Length];
                    fs.Read(result, 0, result.Length);
                }
                fs.Close();
            }
            return result;
        }


		#endregion

        #region 用于屏蔽一些敏感的词汇

        /// <summary>
        /// Each listed word is replaced, in list order and case-sensitively, by a single *. Longer
        /// words therefore collapse to one star, while a run of digits gives one star per digit.
        /// Because QQ comes before Q, QQ becomes * rather than **, and GM8 becomes **.
        /// </summary>
        public static string MaskWordName(string szContent)
        {
            string[] maskWords = 
            {
                "内部", "GM", "官方","客服","QQ", "群", 
                "买", "卖", "交", "易", "收", "售",
                "信","誉","Q","q","群","君","羊",
                "微", "0", "1", "2", "3", "4", "5","6","7","8","9",
                "一", "二", "三", "四", "五", "六", "七", "八", "九", "零",
                "腾讯","波克","kklieyu","oklieyu","cclieyu","yblieyu","ygbuyu","ylbuyu","cybuyu","lieyu","buyu"
            };

            for (int i = 0; i < maskWords.Length; i++)
            {
                szContent = szContent.Replace(maskWords[i], "*");
            }

            return szContent;
        }

        #endregion

        /// <summary>
        /// Keeps all but the last two characters and appends **, so abcd gives ab**. A name of two
        /// characters or fewer gives ** alone.
        /// </summary>
        public static string GetNoticeMaskName(string szNickName)
        {
            if (szNickName.Length <= 2)
            {
                return "**";
            }
            else
            {
                return szNickName.Substring(0, szNickName.Length - 2) + "**";
            }
        }

		public static List<Texture2D> GifToTextureByCS(Image image)
		{
            List<Texture2D> lsTextTure = null;
			if (image != null) {
                lsTextTure = new List<Texture2D>();
				
			}
            return lsTextTure;
		}

        /// <summary>
        /// iBefore fills the high 32 bits and iAfter the low 32 bits, so (1, 2) gives 4294967298.
        /// An iBefore of 2^31 or more yields a negative long.
        /// </summary>
        public static long GetLongDataFromInt(uint iBefore, uint iAfter)
        {
            return ((long)iBefore << 32) + iAfter;
        }
    }

}
