/*
 * Replaces the Unity player window's procedure with WindowProc2, which drags the window by its
 * caption and handles minimize and close clicks itself. Messages it does not consume still reach
 * the saved original procedure. GetCurrentWindowHandle finds this process's top-level window
 * through EnumWindows and caches it by process ID, and every window call here uses that handle.
 * HookWndProc must run before WindowProc2 gets messages, because it fills oldWndProc, which
 * WindowProc2, CallNextWndProc and UnHookWndProc all depend on. The pressed button and drag origin
 * live in static fields shared by successive messages, and the pointer-sized window calls go
 * through PlatformAPI_WIN32.
 */
using System;
using UnityEngine;
using UserFobidden;
using System.Runtime.InteropServices;
using System.Collections;
using UnityEngine.SceneManagement;

namespace New.PokerUtil
{
    /// <summary>
    /// Holds only static members, so the cached handle, hook flag, saved procedure and drag origin
    /// are shared by the whole process and serve one hooked window.
    /// </summary>
    public sealed class UnityWindowMsg
    {
        /// <summary>
        /// Callback shape for EnumWindows: returning false stops the enumeration, which
        /// EnumWindowsProc does at its first match.
        /// </summary>
        public delegate bool WNDENUMPROC(IntPtr hwnd, uint lParam);

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [Serializable]
        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Only left and top are read from this after GetWindowRect fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        [Serializable]
        public struct RECT
        {
            public int left;
            public int top;
            public int width;
            public int height;
        }
        public const int SM_CXSCREEN = 0;
        public const int SM_CYSCREEN = 1;

        /// <summary>
        /// Index given to the Get/SetWindowLongPtr helpers to read or replace the window procedure.
        /// </summary>
        public const int GWL_WNDPROC = -4;//get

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
        public static extern bool FlashWindow(IntPtr hWnd, long bInvert);

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr SetCapture(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern long ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern long SetWindowPos(IntPtr hWnd, int pos, int x, int y, int width, int height, int flag);
        [DllImport("user32.dll")]
        public static extern long GetCursorPos(IntPtr point);
        [DllImport("user32.dll")]
        public static extern long GetWindowRect(IntPtr hWnd, IntPtr point);
        [DllImport("user32.dll")]
        public static extern long GetWindowLong(IntPtr hWnd, int index);
        [DllImport("user32.dll")]
        public static extern long SetWindowLong(System.IntPtr hWnd, int index, IntPtr dwNewLong);
        [DllImport("user32.dll")]
        public static extern IntPtr CallWindowProc(IntPtr oldWndProc, IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern int DefWindowProc(IntPtr hwnd, uint msg, uint wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint iMsgType, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern bool SetWindowTextW(IntPtr hWnd, string title);

        [DllImport("kernel32.dll")]
        public static extern void SetLastError(uint dwErrCode);

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32", EntryPoint = "GetSystemMetrics")]
        public static extern int GetSystemMetrics(int nIndex);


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
        /// Procedure that was in place before HookWndProc. WindowProc2 forwards messages it doesn't
        /// consume to it, and UnHookWndProc puts it back.
        /// </summary>
        private static IntPtr oldWndProc;
        /// <summary>
        /// Maps the current process ID to its window handle; EnumWindowsProc fills it and
        /// GetCurrentWindowHandle reads it. Both sides use a boxed uint key, because a boxed int
        /// key would not match it.
        /// </summary>
        private static System.Collections.Hashtable processWnd = new System.Collections.Hashtable();
        /// <summary>
        /// Screen cursor position at the caption press; the drag measures cursor movement from
        /// here.
        /// </summary>
        private static int x = 0;
        private static int y = 0;
        /// <summary>
        /// Window's top-left corner at the caption press; the drag adds the cursor's offset from x,
        /// y to it.
        /// </summary>
        private static int ori_x = 0;
        private static int ori_y = 0;

        /// <summary>
        /// Uses the Unicode API on the handle from GetCurrentWindowHandle, which is IntPtr.Zero if
        /// no window was found.
        /// </summary>
        public static void SetWindowTitle(string title)
        {
            SetWindowTextW(GetCurrentWindowHandle(), title);
        }

        /// <summary>
        /// Reuses the cached handle while IsWindow still accepts it, otherwise enumerates top-level
        /// windows again; returns IntPtr.Zero when no window of this process is found.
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
                // A dead cached handle is dropped, so a failed search below returns Zero instead
                // of the stale value.
                windowHandle = System.IntPtr.Zero;
            }

            // EnumWindows returns false both on failure and when the callback stops it.
            // EnumWindowsProc clears the error code before stopping, so a zero error means a match
            // was stored; a run to the end returns true and leaves the handle Zero.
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
        /// Stops at the first parentless window whose owning process ID equals lParam and caches
        /// it. Child windows and windows of other processes let the enumeration continue.
        /// </summary>
        private static bool EnumWindowsProc(IntPtr hwnd, uint lParam)
        {
            uint dwProcessID = 0;
            if (GetParent(hwnd) == IntPtr.Zero)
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
        /// Guards against hooking twice: a second hook would save WindowProc2 itself as oldWndProc,
        /// and forwarding would then call itself without end.
        /// </summary>
        private static bool IsWndHooked = false;
        /// <summary>
        /// Caller's handler, called only for message 1280.
        /// </summary>
        private static WindowProc g_pWinProc = null;
        private static WindowProc hookProc;
        /// <summary>
        /// Acts only in the Windows standalone player and only once. The given proc is kept for
        /// message 1280, and the WindowProc2 delegate in hookProc while native code calls it.
        /// </summary>
        public static void HookWndProc(WindowProc proc)
        {
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (!IsWndHooked)
                {
                    // The old procedure has to be read before the new one is set, because
                    // SetWindowLongPtr's return value is discarded below.
                    oldWndProc = PlatformAPI_WIN32.GetWindowLongPtr(GetCurrentWindowHandle(), GWL_WNDPROC);
                    PlatformAPI_WIN32.SetWindowLongPtr(GetCurrentWindowHandle(), GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(hookProc = new WindowProc(WindowProc2)));
                    g_pWinProc = proc;
                    IsWndHooked = true;
                }
            }
        }
        /// <summary>
        /// Clears the flag and restores the saved procedure so HookWndProc can hook again; it does
        /// nothing if not hooked, and g_pWinProc stays set.
        /// </summary>
        public static void UnHookWndProc()
        {
            if (IsWndHooked)
            {
                IsWndHooked = false;
                PlatformAPI_WIN32.SetWindowLongPtr(GetCurrentWindowHandle(), GWL_WNDPROC, oldWndProc);
            }
        }
        /// <summary>
        /// Replacement window procedure. Messages it handles return 0, even where it also calls the
        /// original and drops that result; only the default case returns the original procedure's
        /// result.
        /// </summary>
        public static IntPtr WindowProc2(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                // Goes to the caller's handler and then to the original procedure; both results
                // are discarded and 0 is returned.
                case 1280:
                    g_pWinProc(hWnd, msg, wParam, lParam);
                    CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
                    break;
                // Minimize and close act only at button-up over the same button. A caption press
                // stores the cursor position and the window's top-left corner as the drag origin.
                // Other presses, such as on a border or the maximize button, go to the original.
                case WM_NCLBUTTONDOWN:
                    {
                        // For non-client button messages wParam carries the hit-test code of the
                        // point pressed.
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
                            // Native buffers for GetCursorPos and GetWindowRect, freed once both
                            // values are copied into managed structs.
                            IntPtr lpPoint = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(POINT)));
                            GetCursorPos(lpPoint);
                            POINT p = (POINT)(Marshal.PtrToStructure(lpPoint, typeof(POINT)));
                            x = p.x;
                            y = p.y;

                            IntPtr lpwindow = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
                            GetWindowRect(hWnd, lpwindow);
                            RECT rect = (RECT)(Marshal.PtrToStructure(lpwindow, typeof(RECT)));
                            ori_x = rect.left;
                            ori_y = rect.top;

                            mouse_down = MOUSE_STATUS.CAPTION;
                            // Capturing the mouse keeps move and release messages coming to this
                            // window while the cursor leaves it during the drag.
                            SetCapture(hWnd);

                            Marshal.FreeHGlobal(lpwindow);
                            Marshal.FreeHGlobal(lpPoint);
                        }
                        else
                        {
                            CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }
                case WM_NCMOUSEMOVE:
                    {
                        if (mouse_down == MOUSE_STATUS.CAPTION)
                        {
                            IntPtr lpPoint = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(POINT)));
                            GetCursorPos(lpPoint);
                            POINT p = (POINT)(Marshal.PtrToStructure(lpPoint, typeof(POINT)));
                            int pos_x = p.x;
                            int pos_y = p.y;
                            // New top-left = cursor now - press point + original corner. Pressed
                            // at (500, 20) with the window at (400, 0), a cursor at (560, 70)
                            // moves the window to (460, 50). SWP_NOSIZE ignores the 10, 10 size
                            // and SWP_NOZORDER keeps the stacking order.
                            SetWindowPos(hWnd, HWND_TOP, pos_x - x + ori_x, pos_y - y + ori_y, 10, 10, SWP_NOSIZE | SWP_NOZORDER);
                            Marshal.FreeHGlobal(lpPoint);
                        }
                        else
                        {
                            CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }
                // While the mouse is captured, moves arrive as client-area messages, so this case
                // repeats the drag done for WM_NCMOUSEMOVE.
                case WM_MOUSEMOVE:
                    {
                        if (mouse_down == MOUSE_STATUS.CAPTION)
                        {
                            IntPtr lpPoint = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(POINT)));
                            GetCursorPos(lpPoint);
                            POINT p = (POINT)(Marshal.PtrToStructure(lpPoint, typeof(POINT)));
                            int pos_x = p.x;
                            int pos_y = p.y;
                            SetWindowPos(hWnd, HWND_TOP, pos_x - x + ori_x, pos_y - y + ori_y, 10, 10, SWP_NOSIZE | SWP_NOZORDER);
                            Marshal.FreeHGlobal(lpPoint);
                        }
                        else
                        {
                            CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }
                // With nothing pressed the release is swallowed, not forwarded. Otherwise close or
                // minimize is posted only if press and release were on the same button, so
                // pressing close and releasing over minimize does nothing; the state is reset
                // either way.
                case WM_NCLBUTTONUP:
                    {
                        if (mouse_down == MOUSE_STATUS.NULL)
                            break;

                        ReleaseCapture();
                        if (mouse_down == MOUSE_STATUS.CLOSE && wParam == HTCLOSE)
                        {
                            PostMessage(hWnd, WM_SYSCOMMAND, SC_CLOSE, 0);
                        }
                        else if (mouse_down == MOUSE_STATUS.MIN && wParam == HTMINBUTTON)
                        {
                            PostMessage(hWnd, WM_SYSCOMMAND, SC_MINIMIZE, 0);
                        }
                        mouse_down = MOUSE_STATUS.NULL;
                        break;
                    }
                // A release over the client area while captured ends the caption drag; only when
                // nothing was pressed does the original procedure see it.
                case WM_LBUTTONUP:
                    {
                        if (mouse_down != MOUSE_STATUS.NULL)
                        {
                            ReleaseCapture();
                            mouse_down = MOUSE_STATUS.NULL;
                        }
                        else
                        {
                            CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
                        }
                        break;
                    }
                // Both messages return 0 without reaching the original procedure.
                case WM_NCRBUTTONDOWN:
                case 787:
                    {
                        //屏蔽右键系统菜单
                        break;
                    }
                // Every other message keeps the original behavior and return value.
                default:
                    return CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
            }
            return 0;
        }
        /// <summary>
        /// Which non-client area the left button went down on; NULL means nothing is pending.
        /// </summary>
        enum MOUSE_STATUS { NULL = 0, CAPTION = 1, MIN = 2, CLOSE = 3 };

        /// <summary>
        /// Shared across messages: set on non-client button-down, read on moves and button-up,
        /// reset to NULL on release.
        /// </summary>
        static MOUSE_STATUS mouse_down = MOUSE_STATUS.NULL;

        /// <summary>
        /// Lets the caller's handler pass a message on to the saved original procedure. This relies
        /// on HookWndProc having run first.
        /// </summary>
        public static IntPtr CallNextWndProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            return CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
        }
    }
}
