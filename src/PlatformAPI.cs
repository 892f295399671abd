using UnityEngine;

using UserFobidden;

/// <summary>
/// Static platform facade. Window, command-line, MAC and web calls go to PlatformAPI_WIN32.
/// Mobile-only features return fixed "not available" values.
/// </summary>
public class PlatformAPI
{
    static string g_strCmdline;
    private const RuntimePlatform WP8Player = (RuntimePlatform)21;
    /// <summary>
    /// 得到平台的编号。
    /// </summary>
    /// <returns></returns>
	public static int GetPlatformId()
	{
		// Android returns the PC id, and the platform with raw value 21 returns the MAC id. Any
		// other platform falls back to 0.
		const int ePfWIN32	 = 0;
		const int ePfPC 	 = 4;
		const int ePfiPHONE	 = 5;
		const int ePfMAC	 = 8;

		if(Application.platform==RuntimePlatform.WindowsPlayer || Application.platform==RuntimePlatform.WindowsEditor)
			return ePfWIN32;
		else if(Application.platform==RuntimePlatform.Android)
			return ePfPC;
		else if(Application.platform==RuntimePlatform.IPhonePlayer)
			return ePfiPHONE;
		else if(Application.platform==WP8Player)
			return ePfMAC;
        return ePfWIN32;
    }
    /// <summary>
    /// 得到mac地址，
    /// </summary>
    /// <returns> 如果上次没有保存成功，那么写 "null"， 不能为空，也不能为null</returns>
    public static string GetMacAddress()
    {
        return PlatformAPI_WIN32._GetMacAddress();
    }
    /// <summary>
    /// 得到移动设备的IMSI，如果不是移动设备或者没有SIM卡，
    /// 那么返回些不会在IMSI中出现的非法字符
    /// </summary>
    /// <returns></returns>
    public static string GetIMSI()
    {
        // Returns the text "null", not a null reference.
        return "null";
    }

    /// <summary>
    /// 得到检查版本时使用的OS类型名。
    /// </summary>
    /// <returns></returns>
    public static string GetCheckVersionOsTypeName()
    {
        if(Application.platform==RuntimePlatform.Android)
        {
            return "android";
        }
        else if(Application.platform==RuntimePlatform.IPhonePlayer)
        {
            // iPad is detected only at exactly 1024x768 or 2048x1536. Any other iOS size, and any
            // platform other than Android, reports "iPhone".
            if(Screen.width==1024&&Screen.height==768||Screen.width==2048&&Screen.height==1536)
                return "iPad";
            else
                return "iPhone";
        }

        return "iPhone";
    }
    /// <summary>
    /// 是否支持发送短信
    /// </summary>
    /// <returns></returns>
    public static bool CanSendSMS()
    {
        return false;
    }
    
    /// <summary>
    /// 是否可以打开其他应用
    /// </summary>
    /// <returns></returns>
    public static bool CanOpenApp(string strAppUrl)
    {
        return false;
    }
    /// <summary>
    /// 打开其他应用
    /// </summary>
    /// <returns></returns>
    public static void OpenApp(string strAppUrl)
    {
    }
	public static bool OpenSendSMSView(string szContent,string szTarget)
	{
		return false;
	}
    /// <summary>
    /// 短信话费支付请求
    /// </summary>
    /// <param name="strXml">支付请求的xml字符串.</param>
    /// <param name="iForTest">测试使用：1 使用计费的代码， 0 不使用计费的代码</param>
    public static void UniPay(string strXml, int iForTest)
    {
    }
    
    /// <summary>
    /// 设置设备层回调该脚本的函数
    /// </summary>
    /// <param name="strGO">来自设备层的回调的gameobject名称</param>
    /// <param name="strFunc">接受回调信息的公共函数</param>
    public static void SetCallBack(string strGO, string strFunc)
    {
    }
    /// <summary>
    /// 获取本机手机号
    /// </summary>
    /// <returns>返回本机手机号，如果无法获取则返回空串""</returns>
	public static string GetPhoneNum()
	{
		return "";
	}
    /// <summary>
    /// 打开网页
    /// </summary>
    /// <param name="strURL">链接地址. (最好是以 'www' 或者 'http://' 开头，
    /// 例如 'www.baidu.com' 或者 'http://www.baidu.com'.)"</param>
    /// <param name="strTitleName">页面title.</param>
    /// <param name="bLandscape">是否以横屏打开网页.true 横屏, false 竖屏.</param>
    public static void OpenWebView(string strURL, string strTitleName, bool bLandscape)
    {
        PlatformAPI_WIN32._OpenWebView(strURL);
    }
    /// <summary>
    /// 设置窗口标题
    /// </summary>
    /// <param name="strTitle"></param>
    public static void SetWindowTitle(string strTitle)
    {
        PlatformAPI_WIN32.SetWindowTitle(strTitle);
    }
    public static uint GetHWND()
    {
        return (uint)PlatformAPI_WIN32.GetCurrentWindowHandle().ToInt32();
    }
    public static void SendMsg(int hWnd, uint iMsg, uint wParam, uint lParam, bool bSync=true)
    {
        PlatformAPI_WIN32.SendMsg(hWnd, iMsg, wParam, lParam, bSync);
    }
    /// <summary>
    /// 隐藏键盘
    /// </summary>
    public static void HideKeyboard()
    {
    }
    /// <summary>
    /// AppStore 充值
    /// </summary>
    /// <param name="iMoney">money,if 6 =6 RMBbutton,etc,6,12,28,50,98,198 </param>
    /// <param name="szCardIdentifier">product Identifier</param>
    public static void AppStoreCharge(int iMoney, string szCardIdentifier)
    {
    }
    /// <summary>
    /// 获取操作系统的主版本号和小版本号
    /// </summary>
    public static string GetOsVersion()
    {
        return "";
    }
    /// <summary>
    /// 获得操作系统的类型名。
    /// </summary>
    public static string GetOsTypeName()
    {
        return "";
    }
    /// <summary>
    /// 获得平台的名称。
    /// </summary>
    /// <returns></returns>
    public static string GetOsName()
    {
        return "win32";
    }
    /// <summary>
    /// Read cmdline
    /// </summary>
    /// <returns></returns>
    public static string ReadCmdline()
    {
        // Cached after the first successful read. A null from GetCmdline is retried on the next
        // call.
        if(g_strCmdline!=null)
        {
            return g_strCmdline;
        }
        g_strCmdline=PlatformAPI_WIN32.GetCmdline();
        return g_strCmdline;
    }
    // Opens the Browser
    public static void OpenBrowser(string szUrl)
    {
	}
    /// <summary>
    /// 获取网络连接类型
    /// </summary>
    /// <returns></returns>
    public static string GetNetMode()
    {
        // Only carrier data and LAN reachability are mapped. Anything else reports "NONE".
        if(Application.internetReachability==NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return "GPRS";
        }
        if(Application.internetReachability==NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return "WIFI";
        }
        return "NONE";
    }
    /// <summary>
  /// 获取网络服务提供商名称
  /// </summary>
  /// <returns></returns>
  public static string GetNetWorkOperator()
  {
      return "未知移动运营商";
  }
    /// <summary>
    /// 判断sd卡是否存在。
    /// </summary>
    /// <returns></returns>
	public static bool IsSDCardExist()
	{
		return false;
	}
	
    /// <summary>
    /// 获取sd卡的根目录
    /// </summary>
    /// <returns></returns>
	public static string GetSDCardRootPath()
	{
		return "";
	}

    /// <summary>
    /// 拷贝模型到sd卡
    /// </summary>
    /// <param name="assetPath">模型在asset中的相对路径</param>
    /// <param name="sdPath">模型将保存到sd卡中的相对路径</param>
    /// <returns></returns>
    public static bool CopyModelToSdcard(string assetPath, string sdPath)
	{
	    return false;
	}
    /// <summary>
    /// 分享信息到其他应用
    /// </summary>
    /// <param name="strTitle">标题</param>
    /// <param name="strSharedText">内容</param>
    /// <param name="strDownloadUrl">下载链接</param>
    /// <param name="strAppId">AppId</param>
    /// <param name="iIconIndexPlus">iconindexplus</param>
    public static void GameShare(string strTitle, string strSharedText, string strDownloadUrl, string strAppId, int iIconIndexPlus)
    {
    }
    /// <summary>
    /// 能够截取所有消息的钩子函数
    /// </summary>
    public static void HookWndProc()
    {
        PlatformAPI_WIN32._HookWndProc();
    }
    public static void UnHookWndProc()
    {
        PlatformAPI_WIN32._UnHookWndProc();
    }
    /// <summary>
    /// 获取程序本身的版本号
    /// </summary>
    /// <returns></returns>
    public static string GetSelfAppVersion()
    {
        return "1.01";
    }

    /// <summary>
    /// 开始震动
    /// </summary>
    /// <param name="vibTimeLen">长度</param>
    public static void StartVibrator(int vibTimeLen)
    {
    }
    public static void FlashWindow()
    {
        // Flashes the taskbar entry only when another window is active.
        if(PlatformAPI_WIN32.GetActiveWindow() != PlatformAPI_WIN32.GetCurrentWindowHandle())
        {
            PlatformAPI_WIN32.FlashWindow(PlatformAPI_WIN32.GetCurrentWindowHandle(), 1);
        }
    }

    public static void InstallApp(string strPath)
    {
    }


    public static void GuideComment()
    {
    }

    public static void WinExec(string lpCmdline)
    {
        PlatformAPI_WIN32.WinExec(lpCmdline, 1);
    }
}
