/*
 * Wraps Win32 calls for the Unity Windows player: finding the process's main window, hiding or
 * showing it, changing its style bits, opening URLs, reading a MAC address and sending messages.
 * GetCurrentWindowHandle locates and caches the window, and each window helper acts on its result.
 * _HookWndProc installs WindowProc2, which blocks Alt+Enter and handles close and minimize clicks
 * itself. WindowProc2 also drags the window by its caption, while _resize keeps part of it inside
 * the rectangle read at hook time. On WM_CLOSE it unhooks before reposting the message, so the
 * original procedure handles the close.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using System.Net.NetworkInformation;
using UserFobidden;

namespace UserFobidden
{
    /// <summary>
    /// All members are static; hook flag, saved procedure and handle cache are separate from
    /// UnityWindowMsg's own copies.
    /// </summary>
    public class PlatformAPI_WIN32
    {
        #region application
        public delegate bool WNDENUMPROC(System.IntPtr hwnd, uint lParam);

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [Serializable]
        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Filled by GetWindowRect and by SystemParametersInfo in _HookWndProc; width and height
        /// are right - left and bottom - top.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [Serializable]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
        #endregion
        public const int GWL_WNDPROC = -4;//get

        private static WndProcDelegate msgProc;
        private static onShowCallBack callBack;
        private static long oldPtr;
        private static IntPtr newWndProcPtr;

        //监听Win32消息
        public delegate IntPtr WindowProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, uint lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);
      
        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);           

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();       

        [DllImport("user32.dll")]
        public static extern bool FlashWindow(IntPtr hWnd, long bInvert);         

        /// <summary>
        /// Window handle cached per process ID, keyed by the boxed uint the lookup also uses.
        /// </summary>
        static private System.Collections.Hashtable processWnd = new System.Collections.Hashtable();       

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool SetWindowTextW(IntPtr hWnd, string title);

        [DllImport("kernel32.dll")]
        public static extern void SetLastError(uint dwErrCode);

        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory,
                                    int nShowCmd);

        /// <summary>
        /// Returns a 32-bit value; HideTitleBar, HideMe and ShowMe read style indexes with it, and
        /// GetWindowLongPtr falls back to it only in 32-bit processes.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport("user32.dll")]
        public static extern long SetWindowLong(System.IntPtr hWnd, int index, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int index);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int index, IntPtr dwNewLong);

        /// <summary>
        /// Pointer-sized window values such as the window procedure: a 64-bit user32 has them only
        /// through the Ptr forms, which a 32-bit user32 doesn't export (there they are the LONG ones).
        /// </summary>
        public static IntPtr GetWindowLongPtr(IntPtr hWnd, int index)
        {
            return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, index) : (IntPtr)GetWindowLong(hWnd, index);
        }

        /// <summary>
        /// A 64-bit process calls SetWindowLongPtr directly. Otherwise the pointer is narrowed to
        /// int, which binds to the int overload of SetWindowLong. Either way the previous value is
        /// returned.
        /// </summary>
        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int index, IntPtr dwNewLong)
        {
            return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, index, dwNewLong) : (IntPtr)SetWindowLong(hWnd, index, (int)dwNewLong);
        }

        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        /// <summary>
        /// Takes uint message parameters and is used only by CallNextWndProc; WindowProc2 uses
        /// CallWindowProcIntPtr, which keeps parameters and result pointer-sized.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int CallWindowProc(IntPtr oldWndProc, IntPtr hwnd, uint msg, uint wParam, uint lParam);

        [DllImport("user32.dll", EntryPoint = "CallWindowProc")]
        public static extern IntPtr CallWindowProcIntPtr(IntPtr oldWndProc, IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll", SetLastError = true, CharSet = CharSet.Auto,
            ThrowOnUnmappableChar = true)]
        public static extern int MessageBox(IntPtr handle, string message, string title, int type);

        [DllImport("user32.dll")]
        public static extern IntPtr DefWindowProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern long GetCursorPos(IntPtr point);

        [DllImport("user32.dll")]
        public static extern long SetWindowPos(IntPtr hWnd, int pos, int x, int y, int width, int height, int flag);

        [DllImport("user32.dll")]
        public static extern IntPtr SetCapture(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern long ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern long GetWindowRect(IntPtr hWnd, IntPtr point);

        /// <summary>
        /// These take the window handle as an int, so callers pass hWnd.ToInt32().
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint SendMessage(int hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("user32.dll")]
        public static extern uint PostMessage(int hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("user32.dll")]
        public static extern bool SystemParametersInfo(uint uiAction, int uiParam, IntPtr pvParam, uint fWinIni);

        [DllImport("Kernel32.dll")]
        public static extern uint WinExec(string lpCmdLine, uint uCmdShow);
       
        /// <summary>
        /// The int overload that 32-bit SetWindowLongPtr and the style helpers bind to.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hwnd, int _nIndex, int dwNewLong);


        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);
       

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
       
        [DllImport("Kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern bool CreateProcess(string lpApplicationName, string lpCommandLine, SECURITY_ATTRIBUTES lpProcessAttributes, SECURITY_ATTRIBUTES lpThreadAttributes, bool bInheritHandles, int dwCreationFlags, string lpEnvironment, string lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, ref PROCESS_INFORMATION lpProcessInformation);
     
        [DllImport("Kernel32.dll")]
        public static extern uint WaitForSingleObject(IntPtr hHandle, uint dwMilliseconds);
       
        [DllImport("Kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);
      
        [DllImport("Kernel32.dll")]
        private static extern bool GetExitCodeProcess(IntPtr hProcess, ref uint lpExitCode);

        /// <summary>
        /// Clears the bits of mask 0x0CC0000 from the value at index -16 and writes the result
        /// back.
        /// </summary>
        public static void HideTitleBar()
        {
            System.IntPtr handle = GetCurrentWindowHandle();

            int lStyle = GetWindowLong(handle, -16);
            lStyle &= ~0x0CC0000;
            SetWindowLong(handle, -16, lStyle);
        }
        /// <summary>
        /// True after ShowMe, false after HideMe; starts true.
        /// </summary>
        public static bool hadShow = true;
        /// <summary>
        /// -1 means nothing saved yet. HideMe saves only on its first call, so repeated hides keep
        /// the value from before the first one, which ShowMe restores.
        /// </summary>
        private static int oldStyle = -1;
        /// <summary>
        /// Hides the window with show command 0, then ORs 0x80 into the value at index -20. The
        /// value is saved before the OR so ShowMe can put it back.
        /// </summary>
        public static void HideMe(onShowCallBack callBackFunc)
        {
            System.IntPtr handle = GetCurrentWindowHandle();

            ShowWindow(handle, 0);
            if (oldStyle == -1)
            {
                oldStyle = GetWindowLong(handle, -20);
            }

            SetWindowLong(handle, -20, 0x80 | GetWindowLong(handle, -20));
            hadShow = false;
        }
        /// <summary>
        /// Restores the saved extended style and shows the window with SW_SHOW (5). If HideMe never
        /// ran, oldStyle is still -1 and the style is left as it is.
        /// </summary>
        public static void ShowMe()
        {
            hadShow = true;
            System.IntPtr handle = GetCurrentWindowHandle();
            if (oldStyle != -1)
            {
                SetWindowLong(handle, -20, oldStyle);
            }
            ShowWindow(handle, 5);
        }

        /// <summary>
        /// Same lookup as UnityWindowMsg's, with its own cache: a cached handle is reused while
        /// IsWindow accepts it, otherwise top-level windows are enumerated again, and Zero is
        /// returned if none belongs to this process.
        /// </summary>
        public static IntPtr GetCurrentWindowHandle()
        {
            IntPtr windowHandle = System.IntPtr.Zero;
            uint currentProcessID = (uint)System.Diagnostics.Process.GetCurrentProcess().Id;
            object objWnd = processWnd[currentProcessID];
            if (objWnd != null)
            {
                windowHandle = (IntPtr)(objWnd);
                if (windowHandle != System.IntPtr.Zero && IsWindow(windowHandle))
                {
                    return windowHandle;
                }
                windowHandle = System.IntPtr.Zero;
            }

            // False with error code 0 means EnumWindowsProc stopped at a match; a full enumeration
            // returns true and leaves the result Zero.
            if (!EnumWindows(new WNDENUMPROC(EnumWindowsProc), currentProcessID) && Marshal.GetLastWin32Error() == 0)
            {
                objWnd = processWnd[currentProcessID];
                if (objWnd != null)
                {
                    windowHandle = (IntPtr)(objWnd);
                }
            }

            return windowHandle;
        }

        /// <summary>
        /// Stops at the first parentless window owned by the process ID in lParam, caches it and
        /// clears the error code so the caller can tell this stop from a failure.
        /// </summary>
        static bool EnumWindowsProc(System.IntPtr hwnd, uint lParam)
        {
            uint dwProcessID = 0;
            if (GetParent(hwnd) == System.IntPtr.Zero)
            {
                GetWindowThreadProcessId(hwnd, ref dwProcessID);
                if (dwProcessID == lParam)
                {
                    processWnd[dwProcessID] = hwnd;
                    SetLastError(0);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Takes the first non-loopback adapter with a non-empty physical address and returns it as
        /// hyphen-separated pairs. It returns an empty string if no adapter qualifies and win32 if
        /// the lookup throws.
        /// </summary>
        public static string _GetMacAddress()
        {
            string physicalAddress = "";            

            try
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface adaper in interfaces)
                {
                    if (adaper.NetworkInterfaceType != NetworkInterfaceType.Loopback && !adaper.GetPhysicalAddress().ToString().Equals(""))
                    {
                        physicalAddress = adaper.GetPhysicalAddress().ToString();
                        // Each insert index accounts for the hyphens already added, giving 2, 5,
                        // 8, 11 and 14: 001A2B3C4D5E becomes 00-1A-2B-3C-4D-5E.
                        for (int i = 1; i < 6; i++)
                        {
                            physicalAddress = physicalAddress.Insert(3 * i - 1, "-");                        
                        }
                        break;
                    }
                }

                return physicalAddress;
            }
            catch
            {                
            }

            return "win32";            
        }

        #region Done        
       

        /// <summary>
        /// With bSync, SendMessage waits until the window has processed the message; otherwise
        /// PostMessage queues it and returns at once.
        /// </summary>
        public static void SendMsg(int hWnd, uint iMsg, uint wParam, uint lParam, bool bSync)
        {
            if (bSync)
            {
                SendMessage(hWnd, iMsg, wParam, lParam);
            }
            else
            {
                PostMessage(hWnd, iMsg, wParam, lParam);
            }
        }

        public static void SetWindowTitle(string title)
        {            
            SetWindowTextW(GetCurrentWindowHandle(), title);
        }

        /// <summary>
        /// 打开浏览器
        /// </summary>
        /// <param name="strURL"></param>
        public static void _OpenWebView(string strURL)
        {
            // Hands the string to the shell's open verb with show command 1; the return code is
            // ignored.
            ShellExecute(System.IntPtr.Zero, "open", strURL, "", "", 1);
        }

        /// <summary>
        /// Returns the process's full command line, including the program path.
        /// </summary>
        public static string GetCmdline() {
            return Environment.CommandLine;
        }


        #region custom window        

        public const uint WM_LBUTTONUP = 514;//左键抬起 
        public const uint WM_MOUSEMOVE = 512;//移动鼠标 
        public const uint WM_NCMOUSEMOVE = 160;//光标在非客户区中移动   
        public const uint WM_NCLBUTTONDOWN = 161;//左键在非客户区按下   
        public const uint WM_NCLBUTTONUP = 162;//左键在非客户区抬起 

        public const uint WM_NCLBUTTONDBLCLK = 163;//左键在非客户区双击   
        public const uint WM_NCRBUTTONDOWN = 164;//右键在非客户区按下   
        public const uint WM_NCRBUTTONUP = 165;//右键在非客户区抬起   
        public const uint WM_NCRBUTTONDBLCLK = 166;//右键在非客户区双击   
        public const uint WM_NCMBUTTONDOWN = 167;//中键在非客户区按下   
        public const uint WM_NCMBUTTONUP = 168;//中键在非客户区抬起   

        public const uint WM_INITMENU = 278;//菜单被激活 
        public const uint WM_SYSCOMMAND = 274;

        public const uint HTCAPTION = 2; // 标题条区域
        public const uint HTMINBUTTON = 8; // 最小化按钮区域
        public const uint HTCLOSE = 20; // 关闭按钮区域

        public const int SC_MINIMIZE = 0xF020; // 最小化
        public const int SC_MAXIMIZE = 0xF030; // 最大化
        public const int SC_NEXTWINDOW = 0xF040; // 显示下个窗口
        public const int SC_PREVWINDOW = 0xF050; // 显示上一个窗口
        public const int SC_CLOSE = 0xF060; // 关闭窗口

        public const int HWND_TOP = 0x0000;

        //见http://msdn.microsoft.com/en-us/library/ms633544(VS.85).aspx
        public const int SWP_NOSIZE = 0x0001;	//保持尺寸
        public const int SWP_NOMOVE = 0x0002;	//保持位置
        public const int SWP_NOZORDER = 0x0004;	//保持顶序

        /// <summary>
        /// Which non-client area the left button went down on; NULL means no press is pending.
        /// </summary>
        enum MOUSE_STATUS { NULL = 0, CAPTION = 1, MIN = 2, CLOSE = 3 };

        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern string GetCommandLineA();

        /// <summary>
        /// Prevents a second hook from saving WindowProc2 as oldWndProc, which would make
        /// forwarding call itself.
        /// </summary>
        static private bool IsWndHooked = false;
        /// <summary>
        /// First reads a rectangle with SystemParametersInfo action 0x30 into WORKAREA_RECT, once
        /// per hook, for _resize to clamp against. It then saves the old procedure before
        /// installing WindowProc2.
        /// </summary>
        public static void _HookWndProc()
        {
            if (!IsWndHooked)
            {
                IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
                SystemParametersInfo(0x30, 0, ptr, 0x02);
                WORKAREA_RECT = (RECT)(Marshal.PtrToStructure(ptr, typeof(RECT)));

                oldWndProc = PlatformAPI_WIN32.GetWindowLongPtr(GetCurrentWindowHandle(), PlatformAPI_WIN32.GWL_WNDPROC);
                // hookProc keeps the delegate reachable so the garbage collector doesn't free it
                // while the window calls through its function pointer.
                PlatformAPI_WIN32.SetWindowLongPtr(GetCurrentWindowHandle(), PlatformAPI_WIN32.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(hookProc = new WindowProc(WindowProc2)));
                IsWndHooked = true;
                Debug.Log("hook window ok.");
            }
        }

        /// <summary>
        /// Restores the saved procedure and clears the flag; WindowProc2 also calls it on WM_CLOSE.
        /// </summary>
        public static void _UnHookWndProc()
        {
            if (IsWndHooked)
            {
                IsWndHooked = false;
                Debug.Log("Unhook wnd proc.");
                PlatformAPI_WIN32.SetWindowLongPtr(GetCurrentWindowHandle(), PlatformAPI_WIN32.GWL_WNDPROC, oldWndProc);
            }
        }

        /// <summary>
        /// Procedure in place before _HookWndProc; unhandled messages go to it and _UnHookWndProc
        /// restores it.
        /// </summary>
        private static IntPtr oldWndProc;
        private static WindowProc hookProc;

        /// <summary>
        /// Screen cursor position at the caption press.
        /// </summary>
        private static int x = 0;
        private static int y = 0;
        private static MOUSE_STATUS mouse_down = MOUSE_STATUS.NULL;

        /// <summary>
        /// Replacement procedure. Handled messages return 0; the default case and the WM_SYSKEYDOWN
        /// path for other keys return the original's result.
        /// </summary>
        private static IntPtr WindowProc2(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case 16://WM_CLOSE
                    {
                        // Unhooking before reposting makes the repeated WM_CLOSE go to the
                        // original procedure instead of coming back here and being reposted again.
                        _UnHookWndProc();
                        PlatformAPI_WIN32.PostMessage(hWnd.ToInt32(), 16, (uint)wParam, (uint)lParam);
                        break;
                    }
                    case 260://WM_SYSKEYDOWN
                    {
                        // GetKeyState returns a negative value while the key is down, so wParam 13
                        // with key 18 held is swallowed.
                        if (wParam == 13 && GetKeyState(18) < 0)
                        {
                            //do nothing to disable alt+enter
                        }
                        else
                        {
                            return PlatformAPI_WIN32.CallWindowProcIntPtr(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }
                // Minimize and close are only noted here and acted on at button-up, so releasing
                // outside the button cancels them. A caption press records the cursor and window
                // rect and captures the mouse for the drag. Other presses, such as on a border or
                // the maximize button, go to the original procedure.
                case WM_NCLBUTTONDOWN:
                    {
                        if (wParam == HTMINBUTTON)
                        {
                            mouse_down = MOUSE_STATUS.MIN;
                        }
                        else if (wParam == HTCLOSE)
                        {
                            mouse_down = MOUSE_STATUS.CLOSE;
                        }
                        else if (wParam == HTCAPTION)
                        {
                            // The buffer is sized for a RECT so the same memory can take the
                            // cursor POINT and then the window rectangle.
                            IntPtr lpPoint = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
                            PlatformAPI_WIN32.GetCursorPos(lpPoint);
                            POINT p = (POINT)(Marshal.PtrToStructure(lpPoint, typeof(POINT)));
                            x = p.x;
                            y = p.y;
                            GetWindowRect(hWnd, lpPoint);
                            // The whole rectangle is kept because _resize needs the window size as
                            // well as its corner.
                            WINDOW_RECT = (RECT)(Marshal.PtrToStructure(lpPoint, typeof(RECT)));

                            mouse_down = MOUSE_STATUS.CAPTION;
                            SetCapture(hWnd);
                            Marshal.FreeHGlobal(lpPoint);
                        }
                        else
                        {
                            CallWindowProcIntPtr(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }

                // During a caption drag moves go to _resize; other non-client moves keep the
                // original handling.
                case WM_NCMOUSEMOVE:
                    {
                        if (mouse_down == MOUSE_STATUS.CAPTION)
                        {
                            _resize(hWnd);
                        }
                        else
                        {
                            PlatformAPI_WIN32.CallWindowProcIntPtr(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }
                // While the mouse is captured, drag moves arrive as client messages and take the
                // same path.
                case WM_MOUSEMOVE:
                    {
                        if (mouse_down == MOUSE_STATUS.CAPTION)
                        {
                            _resize(hWnd);
                        }
                        else
                        {
                            PlatformAPI_WIN32.CallWindowProcIntPtr(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }
                // With nothing pressed the release is swallowed. Otherwise close or minimize is
                // posted only if press and release hit the same button, and the state is reset in
                // every case.
                case WM_NCLBUTTONUP:
                    {
                        if (mouse_down == MOUSE_STATUS.NULL)
                            break;

                        ReleaseCapture();
                        if (mouse_down == MOUSE_STATUS.CLOSE && wParam == HTCLOSE)
                        {
                            PlatformAPI_WIN32.PostMessage(hWnd.ToInt32(), WM_SYSCOMMAND, SC_CLOSE, 0);
                        }
                        else if (mouse_down == MOUSE_STATUS.MIN && wParam == HTMINBUTTON)
                        {
                            PlatformAPI_WIN32.PostMessage(hWnd.ToInt32(), WM_SYSCOMMAND, SC_MINIMIZE, 0);
                        }
                        mouse_down = MOUSE_STATUS.NULL;
                        break;
                    }
                // A client-area release while captured ends the drag; only with no press pending
                // does the original procedure see it.
                case WM_LBUTTONUP:
                    {
                        if (mouse_down != MOUSE_STATUS.NULL)
                        {
                            ReleaseCapture();
                            mouse_down = MOUSE_STATUS.NULL;
                        }
                        else
                        {
                            CallWindowProcIntPtr(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }
                // Both return 0 without calling the original procedure.
                case WM_NCRBUTTONDOWN:
                case 787:
                    {
                        //屏蔽右键系统菜单
                        break;
                    }
                default:
                    return CallWindowProcIntPtr(oldWndProc, hWnd, msg, wParam, lParam);
            }
            return 0;
        }
        /// <summary>
        /// Only a later _HookWndProc call refreshes this rectangle.
        /// </summary>
        private static RECT WORKAREA_RECT;
        /// <summary>
        /// Window rectangle at the caption press.
        /// </summary>
        private static RECT WINDOW_RECT;

        /// <summary>
        /// Moves the window without resizing it, so its top-left follows the cursor's offset from
        /// the press point, then clamps against WORKAREA_RECT.
        /// </summary>
        private static void _resize(IntPtr hWnd)
        {           
            int width = WINDOW_RECT.right - WINDOW_RECT.left;
            int height = WINDOW_RECT.bottom - WINDOW_RECT.top;

            IntPtr lpPoint = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(POINT)));
            GetCursorPos(lpPoint);
            POINT p = (POINT)(Marshal.PtrToStructure(lpPoint, typeof(POINT)));
            int pos_x = p.x - x + WINDOW_RECT.left;
            int pos_y = p.y - y + WINDOW_RECT.top;

            // At least 30 px of the window stay right of the area's left edge: with left 0 and
            // width 800, x = -790 becomes 30 - 800 = -770.
            if (pos_x + width < WORKAREA_RECT.left+30)
            {
                pos_x = WORKAREA_RECT.left+30 - width;
            }
            // The window's top is kept from going above the area's top.
            if (pos_y < WORKAREA_RECT.top )
            {
                pos_y = WORKAREA_RECT.top;
            }
            // The corner stays at least 30 px inside the right and bottom edges: with right 1920,
            // x = 1900 becomes 1890.
            if (pos_x + 30 > WORKAREA_RECT.right) 
            {
                pos_x = WORKAREA_RECT.right - 30;
            }
            if (pos_y + 30  > WORKAREA_RECT.bottom)
            {
                pos_y = WORKAREA_RECT.bottom - 30;
            }

            // SWP_NOSIZE ignores the 10, 10 size and SWP_NOZORDER keeps the stacking order.
            PlatformAPI_WIN32.SetWindowPos(hWnd, HWND_TOP, pos_x, pos_y, 10, 10, SWP_NOSIZE | SWP_NOZORDER);
            Marshal.FreeHGlobal(lpPoint);
        }

        /// <summary>
        /// Forwards to the saved procedure through the uint overload of CallWindowProc.
        /// </summary>
        private static int CallNextWndProc(IntPtr hwnd, uint msg, uint wParam, uint lParam)
        {
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }
        #endregion
        #endregion
    }
}
