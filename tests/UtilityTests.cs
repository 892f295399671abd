// The utilities, the platform calls and the small components, called as their callers
// call them (the player, the login scene, a few lines of C#).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Common.Util;
using Framework.Util;
using Happy_BuYu;
using Happy_BuYu.GlobalVO;
using Happy_BuYu.UITool;
using New.PokerUtil;
using Spine.Unity;
using UnityEngine;
using UserFobidden;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Calls the shared utilities, platform calls and small components directly, mostly after
    /// starting World.Player or World.Server by reading them. Each test checks results through
    /// files, Unity state, window state or the engine's exception list. Keeper, CoroutineHost and
    /// SpinePanel are fixtures: a MonoSingleton that counts Clean calls, an empty behaviour that
    /// hosts coroutines, and a BY_BasePanelNew subclass that asks for a 0-to-1 spine fade over 0.5
    /// s. Tests that make their own objects call Engine.Reset first. Tests that change global
    /// state, such as Application.platform, PlayerPrefs or the window procedure, set it back before
    /// they end.
    /// </summary>
    public class Keeper : MonoSingleton<Keeper>
    {
        /// <summary>
        /// Counts Clean calls; the singleton test expects DeleteInstance to make exactly one.
        /// </summary>
        public static int Cleaned;

        public void Clean() { Cleaned++; }
    }

    /// <summary>
    /// Has no members; it exists only so ZipUtil's coroutines have something to run on.
    /// </summary>
    public class CoroutineHost : MonoBehaviour { }

    /// <summary>A panel that fades in with TweenAlphaSpine, as BY_BasePanelNew's users would ask.</summary>
    public class SpinePanel : BY_BasePanelNew
    {
        /// <summary>
        /// Returning true makes InitBase fit a TweenAlphaSpine with these values, and the test
        /// checks that type and the panel's starting alpha of 0.
        /// </summary>
        protected override bool SetAlphaTweenSpine(ref float startAlpha, ref float endAlpha, ref float duration, ref UITweener.Method method)
        {
            startAlpha = 0f;
            endAlpha = 1f;
            duration = 0.5f;
            return true;
        }
    }

    public class UtilityTests
    {
        [DllImport("win32", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextW(IntPtr hWnd, StringBuilder text, int max);

        /// <summary>
        /// Deletes anything an earlier run left, so later listings and existence checks see only
        /// this test's files.
        /// </summary>
        private static string Fresh(string name)
        {
            string dir = Path.Combine(World.Temp, name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Steps the player a set number of frames, each dt long, for checks that depend on exact
        /// frame counts.
        /// </summary>
        private static void Frames(int count, float dt)
        {
            for (int i = 0; i < count; i++) World.Player.Frame(dt);
        }

        [Fact]
        public void MyPlayerPrefs_FallsBackToTheObfuscatedFile()
        {
            _ = World.Server;
            Global.Init();
            // The file MyPlayerPrefs writes; it is removed first so the line count below starts
            // from nothing.
            string file = Global.g_PlayerPrefsFolderPath + "/" + Global.g_PlayerPrefsFilePath;
            if (File.Exists(file)) File.Delete(file);

            MyPlayerPrefs.SetString("RememberInfo", "tom0001,pass1|amy0002,pass2|");
            MyPlayerPrefs.SetInt("BY_Remember_ID", 1);
            // Setting the same key again replaces its line: two keys give two lines, and the
            // value's ':' and '|' come back unchanged.
            MyPlayerPrefs.SetString("RememberInfo", "tom0001,pass:3|");
            Assert.Equal(2, File.ReadAllLines(file).Length);
            // The stored text does not hold the name in plain form.
            Assert.DoesNotContain("tom", File.ReadAllText(file));
            Assert.Equal("tom0001,pass:3|", MyPlayerPrefs.GetString("RememberInfo", ""));
            Assert.Equal(1, MyPlayerPrefs.GetInt("BY_Remember_ID", 0));
            Assert.Equal("none", MyPlayerPrefs.GetString("BY_LastLoginPhoneNum", "none"));

            // A value equal to the default is looked up in Unity's PlayerPrefs as well.
            PlayerPrefs.SetInt("BY_Remember_Pwd", 9);
            Assert.Equal(9, MyPlayerPrefs.GetInt("BY_Remember_Pwd", 0));
            MyPlayerPrefs.SetInt("BY_Remember_Pwd", 0);
            // Setting 0 equals the default, so the read goes on to PlayerPrefs and still finds 9.
            Assert.Equal(9, MyPlayerPrefs.GetInt("BY_Remember_Pwd", 0));
            MyPlayerPrefs.SetInt("BY_Remember_Pwd", 4);
            Assert.Equal(4, MyPlayerPrefs.GetInt("BY_Remember_Pwd", 0));
            PlayerPrefs.DeleteKey("BY_Remember_Pwd");
            Assert.Equal(6, MyPlayerPrefs.GetInt("BY_NewProtocol_x", 6));
            File.Delete(file);
        }

        [Fact]
        public void PlatformAPI_ReachesTheWindowThroughTheWindowsApi()
        {
            _ = World.Player;
            Application.platform = RuntimePlatform.WindowsPlayer;
            // With the platform set to WindowsPlayer the platform id is 0.
            Assert.Equal(0, PlatformAPI.GetPlatformId());
            // The first interface's address, the loopback passed over.
            PhysicalAddress card = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress()).FirstOrDefault(a => a.GetAddressBytes().Length > 0);
            // The expected form is BitConverter's dash-separated hex, such as "0A-1B-2C-3D-4E-5F",
            // or "" when no interface has an address.
            Assert.Equal(card == null ? "" : BitConverter.ToString(card.GetAddressBytes()), PlatformAPI.GetMacAddress());
            Assert.Equal(Environment.CommandLine, PlatformAPI.ReadCmdline());
            IntPtr hwnd = PlatformAPI_WIN32.GetCurrentWindowHandle();
            Assert.True(PlatformAPI_WIN32.IsWindow(hwnd));
            // The handle has to fit in a uint for GetHWND to return it whole.
            Assert.Equal((uint)hwnd, PlatformAPI.GetHWND());

            PlatformAPI.SetWindowTitle("捕鱼 1.0");
            StringBuilder title = new StringBuilder(64);
            GetWindowTextW(hwnd, title, 64);
            Assert.Equal("捕鱼 1.0", title.ToString());
            // No result is read from these three calls; the test only needs them to return without
            // throwing.
            PlatformAPI.OpenWebView("http://127.0.0.1:5180/kefu/index.html", "客服", true);
            PlatformAPI.WinExec("Catchfish.run");
            PlatformAPI.FlashWindow();

            PlatformAPI_WIN32.SetWindowLong(hwnd, -16, 0x00CF0000);
            PlatformAPI_WIN32.HideTitleBar();
            // HideTitleBar clears bits 0x00CC0000 of the style at index -16, so 0x00CF0000 becomes
            // 0x00030000.
            Assert.Equal(0x00030000L, PlatformAPI_WIN32.GetWindowLong(hwnd, -16));
            // ShowMe before any HideMe leaves the extended style as it is.
            typeof(PlatformAPI_WIN32).GetField("oldStyle", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
            PlatformAPI_WIN32.SetWindowLong(hwnd, -20, 0x100);
            PlatformAPI_WIN32.ShowMe();
            Assert.Equal(0x100, PlatformAPI_WIN32.GetWindowLong(hwnd, -20));
            PlatformAPI_WIN32.HideMe(null);
            // A second HideMe in a row must leave the same state as one.
            PlatformAPI_WIN32.HideMe(null);
            Assert.False(PlatformAPI_WIN32.hadShow);
            Assert.Equal(0x80L, PlatformAPI_WIN32.GetWindowLong(hwnd, -20) & 0x80L);
            // ShowWindow returns whether the window was visible before, so false confirms that
            // HideMe hid it.
            Assert.False(PlatformAPI_WIN32.ShowWindow(hwnd, 0));
            PlatformAPI_WIN32.ShowMe();
            Assert.True(PlatformAPI_WIN32.hadShow);
            Assert.Equal(0L, PlatformAPI_WIN32.GetWindowLong(hwnd, -20) & 0x80L);
            // True here confirms that ShowMe made the window visible again.
            Assert.True(PlatformAPI_WIN32.ShowWindow(hwnd, 5));

            // The hooked procedure passes messages on (a pointer lParam and result whole), swallows
            // the system menu and turns a press and release on the close button into SC_CLOSE;
            // WM_CLOSE unhooks it.
            List<string> got = new List<string>();
            // Logs each message as "msg:w" and returns lParam unchanged, so a returned value shows
            // that lParam and the result were passed whole.
            PlatformAPI_WIN32.WindowProc original = (h, msg, w, l) => { got.Add(msg + ":" + w); return l; };
            // big needs more than 32 bits, so any cut to int along the way would change it.
            IntPtr originalPtr = Marshal.GetFunctionPointerForDelegate(original), big = new IntPtr(0x123456789A);
            // Made the window's procedure at index -4, so HookWndProc wraps this delegate.
            PlatformAPI_WIN32.SetWindowLongPtr(hwnd, -4, originalPtr);
            PlatformAPI.HookWndProc();
            // Forces a collection, so a hook delegate that nothing keeps alive would fail on the
            // next message.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            int hWnd = (int)PlatformAPI.GetHWND();
            PlatformAPI.SendMsg(hWnd, 0x100, 65, 0);
            Assert.Equal(big, PlatformAPI_WIN32.CallWindowProcIntPtr(PlatformAPI_WIN32.GetWindowLongPtr(hwnd, -4), hwnd, 0x24, IntPtr.Zero, big));
            // 164 and 161 never reach the original procedure; the 162 release arrives as 274 with
            // 61536.
            PlatformAPI.SendMsg(hWnd, 164, 2, 0);
            PlatformAPI.SendMsg(hWnd, 161, 20, 0);
            PlatformAPI.SendMsg(hWnd, 162, 20, 0, false);
            // After this message the original procedure is in place again, as the next assertion
            // checks.
            PlatformAPI.SendMsg(hWnd, 16, 0, 0);
            Assert.Equal(new[] { "256:65", "36:0", "274:61536", "16:0" }, got);
            Assert.Equal(originalPtr, PlatformAPI_WIN32.GetWindowLongPtr(hwnd, -4));
            // Called after the unhook already happened, so it must accept being called when
            // nothing is hooked.
            PlatformAPI.UnHookWndProc();

            // UnityWindowMsg's hook hands message 1280 to its callback and on, likewise.
            got.Clear();
            // The callback runs before the original procedure, as the order in got shows.
            UnityWindowMsg.HookWndProc((h, msg, w, l) => { got.Add("callback " + msg); return IntPtr.Zero; });
            GC.Collect();
            GC.WaitForPendingFinalizers();
            PlatformAPI.SendMsg(hWnd, 1280, 7, 0);
            Assert.Equal(big, UnityWindowMsg.CallWindowProc(PlatformAPI_WIN32.GetWindowLongPtr(hwnd, -4), hwnd, 0x24, IntPtr.Zero, big));
            Assert.Equal(new[] { "callback 1280", "1280:7", "36:0" }, got);
            UnityWindowMsg.UnHookWndProc();
            Assert.Equal(originalPtr, PlatformAPI_WIN32.GetWindowLongPtr(hwnd, -4));
            // Index -4 is cleared before the delegate may be collected, and KeepAlive below holds
            // it until then.
            PlatformAPI_WIN32.SetWindowLongPtr(hwnd, -4, IntPtr.Zero);
            GC.KeepAlive(original);
        }

        [Fact]
        public void GlobalMethod_SetsTheDisplayAndReadsFiles()
        {
            _ = World.Server;
            Global.Init();
            // After Global.Init, the run type from the settings is 2.
            Assert.Equal(2, BY_CenterServerManage.m_iRunType);
            PlayerPrefs.SetString("TestScreenResolution", "");
            Application.platform = RuntimePlatform.WindowsPlayer;
            BY_GlobalMethod.Init();
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Equal(3, QualitySettings.GetQualityLevel());
            Assert.True(Application.runInBackground);
            // GetSystemMetrics gives 1920x1080: the largest window below it.
            Assert.Equal((1440, 862), (Screen.width, Screen.height));
            PlayerPrefs.SetString("TestScreenResolution", "1600*900");
            BY_GlobalMethod.SetResolution();
            Assert.Equal((1600, 900), (Screen.width, Screen.height));
            PlayerPrefs.SetString("TestScreenResolution", "wide*900");
            // A width that is not a number is ignored and the default size comes back.
            BY_GlobalMethod.SetResolution();
            Assert.Equal((1440, 862), (Screen.width, Screen.height));
            try
            {
                Application.platform = RuntimePlatform.Android;
                PlayerPrefs.SetString("TestScreenResolution", "800*600");
                BY_GlobalMethod.Init();
                Assert.Equal(40, Application.targetFrameRate);
                Assert.Equal(0, QualitySettings.GetQualityLevel());
                Assert.Equal(1f, RenderSettings.ambientLight.r);
                // Off Windows the resolution setting is not applied, so the earlier size stays.
                Assert.Equal((1440, 862), (Screen.width, Screen.height));
            }
            finally
            {
                // Restored in finally so that a failed assertion still leaves the platform and
                // setting as other tests expect.
                Application.platform = RuntimePlatform.WindowsPlayer;
                PlayerPrefs.DeleteKey("TestScreenResolution");
            }

            Assert.Contains("[main]", Encoding.UTF8.GetString(BY_GlobalMethod.GetFileContent("CenterConfig")));
            // A resource name that does not exist gives null rather than throwing.
            Assert.Null(BY_GlobalMethod.GetFileContent("NoSuchFile"));
            string file = Path.Combine(Fresh("content"), "a.bin");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, BY_GlobalMethod.GetFileContentNoResource(file));
            File.WriteAllBytes(file, new byte[0]);
            // An empty file gives null, not an empty array. A missing file throws, as the next
            // line checks.
            Assert.Null(BY_GlobalMethod.GetFileContentNoResource(file));
            Assert.Throws<FileNotFoundException>(() => BY_GlobalMethod.GetFileContentNoResource(file + ".none"));

            Assert.Equal("*****abc", BY_GlobalMethod.MaskWordName("客服QQ123abc"));
            // Each masked word becomes one star whatever its length: "GM" and "客服" each give a
            // single star.
            Assert.Equal("*的*", BY_GlobalMethod.MaskWordName("GM的客服"));
            Assert.Equal("**", BY_GlobalMethod.GetNoticeMaskName("张三"));
            // Two characters are fully starred; with four, the first two are kept and the rest
            // starred.
            Assert.Equal("张三**", BY_GlobalMethod.GetNoticeMaskName("张三丰五"));
            // The first int is the high 32 bits and the second the low: 1 * 2^32 + 2 = 4294967298.
            Assert.Equal(4294967298L, BY_GlobalMethod.GetLongDataFromInt(1, 2));
            Assert.Null(BY_GlobalMethod.GifToTextureByCS(null));
            // A Bitmap can't be made off Windows; an unconstructed one is enough for the null check.
            System.Drawing.Image gif = (System.Drawing.Image)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(System.Drawing.Bitmap));
            // The object was never built, so its finalizer must not run.
            GC.SuppressFinalize(gif);
            Assert.Empty(BY_GlobalMethod.GifToTextureByCS(gif));
        }

        [Fact]
        public void ConfFileReader_ReadsSectionsValuesAndLists()
        {
            byte[] bom = { 0xEF, 0xBB, 0xBF };
            string text = "top=1\n# note\n[ net ]\nurl = http://h/a?b=c\nport=80\nport=81\nbad\nrate=1.5\nids=1||2|x|3\nrates=0.5|y|2\n";
            ConfFileReader reader = new ConfFileReader();
            // The UTF-8 byte order mark in front must be skipped, or the first key would not read
            // as "top".
            reader.Load(bom.Concat(Encoding.UTF8.GetBytes(text)).ToArray());
            // Keys before any section belong to the section "".
            Assert.Equal(1, reader.GetInt("", "top", 0));
            // The section name "[ net ]" is trimmed to "net", and only the first '=' splits, so
            // the url keeps "b=c".
            Assert.Equal("http://h/a?b=c", reader.GetString("net", "url", ""));
            // For a repeated key the first value wins: 80, not 81.
            Assert.Equal(80, reader.GetInt("net", "port", 0));
            // A value that does not parse as an int gives the default.
            Assert.Equal(7, reader.GetInt("net", "url", 7));
            Assert.Equal(1.5f, reader.GetFloat("net", "rate", 0f));
            // List items split on '|'; empty and non-numeric items are dropped.
            Assert.Equal(new List<int> { 1, 2, 3 }, reader.GetIntList("net", "ids"));
            Assert.Equal(new List<float> { 0.5f, 2f }, reader.GetFloatList("net", "rates"));
            // A line with no '=' adds no key.
            Assert.False(reader.Contains("net", "bad"));
            Assert.Equal("d", reader.GetString("none", "url", "d"));

            reader.SetString("net", "port", "90");
            reader.SetInt("new", "n", 3);
            // A float passed to SetInt is written with three decimals and reads back as "2.250".
            reader.SetInt("new", "f", 2.25f);
            ConfFileReader copy = new ConfFileReader();
            // GetSerialBytes must write every section, the "" one included, in a form Load reads
            // again.
            copy.Load(reader.GetSerialBytes());
            Assert.Equal(1, copy.GetInt("", "top", 0));
            Assert.Equal(90, copy.GetInt("net", "port", 0));
            Assert.Equal(3, copy.GetInt("new", "n", 0));
            Assert.Equal("2.250", copy.GetString("new", "f", ""));
        }

        [Fact]
        public void IOHelper_WritesReadsCopiesAndDeletes()
        {
            _ = World.Player;
            string root = Path.Combine(World.Temp, "io");
            // Empties the folder and keeps it, so this test starts with nothing in it.
            IOHelper.DeleteDirectoryKeepRoot(root);
            string log = root + "/a/b/log.txt";
            // WriteFile appends a line and creates any missing parent folders.
            IOHelper.WriteFile(log, "一");
            IOHelper.WriteFile(log, "二");
            Assert.Equal(new[] { "一", "二" }, File.ReadAllLines(log));
            IOHelper.WriteFileReset(log, "三");
            IOHelper.WriteFileDefault(log, "é");
            IOHelper.FileAdd(log, "!");
            // WriteFileReset starts the file over. WriteFileDefault's é comes back as '?', so its
            // encoding has no é. FileAdd appends.
            Assert.Equal("三\n?\n!", File.ReadAllText(log));

            string gb = root + "/gb.txt";
            File.WriteAllBytes(gb, Encoding.GetEncoding("gb2312").GetBytes("捕鱼"));
            Assert.Equal("捕鱼", IOHelper.ReadFile(gb));
            // A missing file returns this message text rather than throwing.
            Assert.Equal("不存在相应的目录", IOHelper.ReadFile(gb + ".none"));

            IOHelper.WriteFile(root + "/c/d.bin", new byte[] { 1, 2 });
            Assert.True(IOHelper.TryWirteFile(root + "/c/e.bin", new byte[] { 3 }, 3));
            using (new FileStream(root + "/c/d.bin", FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // With the file opened with FileShare.None, all 3 tries fail and false is
                // returned.
                Assert.False(IOHelper.TryWirteFile(root + "/c/d.bin", new byte[] { 9 }, 3));
            }
            IOHelper.FileCopy(root + "/c/d.bin", root + "/copy/d.bin");
            // FileMove replaces an existing target: d.bin now holds e.bin's single byte.
            IOHelper.FileMove(root + "/c/e.bin", root + "/copy/d.bin");
            Assert.Equal(new byte[] { 3 }, File.ReadAllBytes(root + "/copy/d.bin"));
            IOHelper.CopyDirectory(root + "/c", root + "/c2");
            Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(root + "/c2/d.bin"));
            Assert.Equal(".bin", IOHelper.GetPostfixStr("d.bin"));
            // The file is renamed to its name plus "_" and the CRC of its contents.
            IOHelper.FileReNameCRC(root + "/c2/d.bin");
            Assert.Equal(new[] { root + "/c2/d.bin_" + CRC32Util.GetBytes(new byte[] { 1, 2 }) }, IOHelper.GetAllDirectory(root + "/c2"));

            // A read-only file inside must not stop DeleteDirectory. The folder is emptied but
            // kept.
            new FileInfo(log).Attributes = FileAttributes.ReadOnly;
            IOHelper.DeleteDirectory(root + "/a");
            Assert.True(Directory.Exists(root + "/a"));
            Assert.Empty(Directory.GetFileSystemEntries(root + "/a"));
            IOHelper.FileDel(root + "/gb.txt");
            Assert.False(File.Exists(root + "/gb.txt"));
        }

        [Fact]
        public void MD5Util_HashesStringsBytesAndFiles()
        {
            // GetMD5String gives lowercase hex; the byte and file variants below give uppercase.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Util.GetMD5String("abc"));
            Assert.Equal("73643bdabe5b0df8cbebd204da7a121a", MD5Util.GetMD5String("捕鱼"));
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MD5Util.GetMd5String(Encoding.ASCII.GetBytes("abc"), false));
            string file = Path.Combine(Fresh("md5"), "abc.txt");
            File.WriteAllText(file, "abc");
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MD5Util.GetFileMd5(file));
            Assert.Null(MD5Util.GetFileMd5(null));
            // Each path gets its own entry in order, and a missing file gives "".
            Assert.Equal(new[] { "900150983CD24FB0D6963F7D28E17F72", "" }, MD5Util.GetAllFilesMd5(new[] { file, file + ".none" }));
        }

        [Fact]
        public void MonoSingleton_FindsCreatesKeepsOneAndDeletes()
        {
            _ = World.Player;
            Engine.Reset();
            Keeper.DeleteInstance();
            Keeper first = new GameObject("first").AddComponent<Keeper>();
            Keeper second = new GameObject("second").AddComponent<Keeper>();
            // Two instances exist, but CheckInstance is false until GetInstance has chosen one.
            Assert.False(Keeper.CheckInstance());
            Assert.Same(first, Keeper.GetInstance());
            // GetInstance keeps the first one found and destroys the other; Unity's bool operator
            // reports a destroyed object as false.
            Assert.True(!second);
            Assert.True(Keeper.CheckInstance());

            Keeper.Cleaned = 0;
            Keeper.DeleteInstance();
            // DeleteInstance calls Clean once and then destroys the instance.
            Assert.Equal(1, Keeper.Cleaned);
            Assert.True(!first);
            Assert.False(Keeper.CheckInstance());

            Keeper made = Keeper.GetInstance();
            // With none left, GetInstance makes its own object named after the full type name in
            // brackets.
            Assert.Equal("[Tests.Keeper]", made.gameObject.name);
            Assert.Same(made, Keeper.GetInstance());
            Keeper.DeleteInstance();
        }

        [Fact]
        public void TimerManager_RunsPausesResumesAndCancelsEvents()
        {
            _ = World.Player;
            Engine.Reset();
            TimerManager timers = TimerManager.GetInstance();
            List<string> log = new List<string>();
            // Every 0.1 s, without end (-1).
            int a = timers.AddEvent(() => log.Add("A"), 0.1f, -1);
            int b = timers.AddEvent(() => log.Add("B"), 0.25f, 0.5f, 2);
            timers.AddEventWithParam(p => log.Add((string)p), "C", 0.6f);
            // Added last, so it runs first in a frame where several events are due.
            timers.AddEvent(() => log.Add("R"), 0.3f, 0f, 1, true);

            // Later events run first; a repeating one catches up on a long frame.
            Frames(1, 0.35f);
            // A 0.35 s frame runs A three times, for the 0.1, 0.2 and 0.3 s marks.
            Assert.Equal(new[] { "R", "B", "A", "A", "A" }, log);
            log.Clear();
            Assert.True(timers.PauseEvent(a));
            Frames(1, 0.35f);
            // Paused A stays quiet. C comes due at 0.6 s, and B's next run would be after 0.7 s.
            Assert.Equal(new[] { "C" }, log);
            log.Clear();
            Assert.True(timers.ResumeEvent(a));
            Assert.True(timers.CancelEvent(b));
            Frames(1, 0.2f);
            // Resumed A runs twice in 0.2 s, and cancelled B no longer runs.
            Assert.Equal(new[] { "A", "A" }, log);
            // A cancelled event can't be paused, and false says so.
            Assert.False(timers.PauseEvent(b));
            Assert.True(timers.CancelEvent(a));
            log.Clear();
            timers.AddNextFrameEvent(() => log.Add("next"));
            timers.AddEndOfFrameEvent(() => log.Add("end"));
            Frames(4, 0.25f);
            // The end-of-frame event runs before the next-frame one.
            Assert.Equal(new[] { "end", "next" }, log);

            // Past the cap of 500 a frame, the next frame goes on where the last one stopped.
            int[] fired = new int[501];
            for (int i = 0; i < fired.Length; i++)
            {
                int n = i;
                timers.AddEvent(() => fired[n]++, 0.1f, -1);
            }
            // 501 events each due several times per frame: over two frames the run continues where
            // the cap stopped it, so none is left out.
            Frames(2, 0.2f);
            Assert.DoesNotContain(0, fired);
            timers.ClearAllEvent();
        }

        [Fact]
        public void Delay_HidesThenShowsAfterItsTime()
        {
            _ = World.Player;
            Engine.Reset();
            GameObject tip = new GameObject("tip");
            Delay delay = tip.AddComponent<Delay>();
            delay.delayTime = 0.5f;
            Frames(1, 0.1f);
            // Delay hides the object in its first frame.
            Assert.False(tip.activeSelf);
            Frames(3, 0.1f);
            // 0.4 s have passed, still short of the 0.5 s delay.
            Assert.False(tip.activeSelf);
            Frames(3, 0.1f);
            // By 0.7 s it is shown again.
            Assert.True(tip.activeSelf);

            tip.SetActive(false);
            tip.SetActive(true);
            // Turning the object on starts the delay over: it hides at once.
            Assert.False(tip.activeSelf);
            Frames(4, 0.1f);
            Assert.False(tip.activeSelf);
            Frames(3, 0.1f);
            Assert.True(tip.activeSelf);

            tip.SetActive(false);
            tip.SetActive(true);
            delay.Stop();
            Frames(10, 0.1f);
            // Stop cancels the pending show, so the object stays hidden.
            Assert.False(tip.activeSelf);
        }

        [Fact]
        public void CRC32Util_ChecksStringsBytesFilesAndFolders()
        {
            // cbf43926 is the standard CRC-32 check value for "123456789".
            Assert.Equal("cbf43926", CRC32Util.GetString("123456789"));
            Assert.Equal("2b0db7f8", CRC32Util.GetString("捕鱼"));
            // Lowercase hex without leading zeros: seven digits here, and "0" for no bytes.
            Assert.Equal("6b9df6f", CRC32Util.GetBytes(new byte[] { (byte)'c' }));
            Assert.Equal("0", CRC32Util.GetBytes(new byte[0]));
            string dir = Fresh("crc");
            Directory.CreateDirectory(dir + "/sub");
            File.WriteAllText(dir + "/a.txt", "123456789");
            File.WriteAllText(dir + "/sub/b.txt", "c");
            Assert.Equal("cbf43926", CRC32Util.GetFile(dir + "/a.txt"));
            string[] lines = CRC32Util.GetDirectory(dir, true).Split('\n', StringSplitOptions.RemoveEmptyEntries);
            // With true, each line is "relative path|crc|length in bytes".
            Assert.Equal(new[] { "a.txt|cbf43926|9", "sub/b.txt|6b9df6f|1" }, lines.OrderBy(l => l));
            // With false, the full path is used instead.
            Assert.Contains(dir + "/a.txt|cbf43926|9\n", CRC32Util.GetDirectory(dir, false));
            // A missing folder is created and gives "".
            Assert.Equal("", CRC32Util.GetDirectory(dir + "/new", true));
            Assert.True(Directory.Exists(dir + "/new"));

            // A running program is in use: it can be read, not opened for writing.
            Directory.CreateDirectory(dir + "/busy");
            File.Copy("/bin/sleep", dir + "/busy/run");
            using (System.Diagnostics.Process run = System.Diagnostics.Process.Start(dir + "/busy/run", "30"))
            {
                try
                {
                    string crc = CRC32Util.GetBytes(File.ReadAllBytes(dir + "/busy/run"));
                    Assert.Equal(crc, CRC32Util.GetFile(dir + "/busy/run"));
                    Assert.StartsWith("run|" + crc + "|", CRC32Util.GetDirectory(dir + "/busy", true));
                }
                finally
                {
                    // Killed in finally so the sleep process never outlives the test.
                    run.Kill();
                    run.WaitForExit();
                }
            }
        }

        [Fact]
        public void MathUtil_FormatsSizesAndComputes()
        {
            Assert.Equal("1023B", MathUtil.ByteToString(1023));
            // KB is shown as a whole number, dropping the fraction (2047 B shows 1KB), while MB
            // and GB keep decimals.
            Assert.Equal("1KB", MathUtil.ByteToString(2047));
            Assert.Equal("1.5MB", MathUtil.ByteToString(1536 * 1024));
            Assert.Equal("3.25GB", MathUtil.ByteToString(3328UL * 1024 * 1024));
            // Bounds given in reverse order still leave 5 unchanged.
            Assert.Equal(5f, MathUtil.Clamp(5, 10, 0));
            Assert.Equal(-2f, MathUtil.DivisionValue(3, 0, 2));
            Assert.Equal(2f, MathUtil.DivisionValue(3, 2, 2));
            Assert.True(MathUtil.CheckIfPointOnTheLineRight(new Vector2(2, 1), new Vector2(0, 0), new Vector2(1, 2)));
            Assert.False(MathUtil.CheckIfPointOnTheLineRight(new Vector2(5, 0), new Vector2(0, 0), new Vector2(1, 0)));
            Assert.True(MathUtil.CheckIfPointOnTheLineTop(new Vector2(1, 3), new Vector2(0, 0), new Vector2(2, 2)));
            Assert.False(MathUtil.CheckIfPointOnTheLineTop(new Vector2(1, 5), new Vector2(0, 0), new Vector2(0, 2)));
            Assert.True(MathUtil.CheckIfListEquals(new List<int> { 1, 2 }, new List<int> { 1, 2 }));
            Assert.False(MathUtil.CheckIfListEquals(new List<int> { 1, 2 }, new List<int> { 2, 1 }));
            // Order counts, and a null list is never equal.
            Assert.False(MathUtil.CheckIfListEquals(new List<int> { 1 }, null));
            MathUtil.SetRandomSeed(7);
            int[] first = Enumerable.Range(0, 50).Select(i => MathUtil.RandInt(0, 3)).ToArray();
            MathUtil.SetRandomSeed(7);
            // The same seed gives the same 50 draws.
            Assert.Equal(first, Enumerable.Range(0, 50).Select(i => MathUtil.RandInt(0, 3)).ToArray());
            // The test treats RandInt's upper bound as exclusive: 0 to 2 all appear and 3 never
            // does.
            Assert.Equal(new[] { 0, 1, 2 }, first.Distinct().OrderBy(i => i));
            for (int i = 0; i < 20; i++)
            {
                Vector3 p = MathUtil.GetRandPointInDistance(new Vector3(10, 5, 10), 2f, 3f) - new Vector3(10, 5, 10);
                // The point lies between 2 and 3 units away on the ground plane, and its height is
                // unchanged.
                Assert.InRange((float)Math.Sqrt(p.x * p.x + p.z * p.z), 1.999f, 3.001f);
                Assert.Equal(0f, p.y);
            }
        }

        [Fact]
        public void ZipUtil_ZipsAndUnzipsWithPasswordAndRefusesEntriesOutside()
        {
            _ = World.Player;
            Engine.Reset();
            string root = Fresh("zip");
            Directory.CreateDirectory(root + "/src/sub");
            File.WriteAllText(root + "/src/a.txt", "A");
            File.WriteAllText(root + "/src/sub/b.txt", "B");

            ZipUtil.ZipFile(root + "/src/a.txt", root + "/a.zip", "lydr_123", false);
            using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(root + "/a.zip"))
            {
                Assert.Equal(new[] { "a.txt" }, zip.EntryFileNames);
                Assert.True(zip["a.txt"].UsesEncryption);
            }
            ZipUtil.UnZipFile(root + "/a.zip", root + "/wrong", "other");
            // A wrong password extracts nothing and throws nothing.
            Assert.False(File.Exists(root + "/wrong/a.txt"));
            ZipUtil.UnZipFile(root + "/a.zip", root + "/one", "lydr_123", true);
            Assert.Equal("A", File.ReadAllText(root + "/one/a.txt"));
            // true makes UnZipFile delete the archive after extracting it.
            Assert.False(File.Exists(root + "/a.zip"));

            ZipUtil.ZipDir(root + "/src", root + "/dir.zip", "lydr_123", false);
            using (FileStream stream = File.OpenRead(root + "/dir.zip"))
            {
                // The callback renames each extracted file, and subfolders are kept.
                ZipUtil.UnZipStream(stream, root + "/renamed", "lydr_123", name => name + ".tmp");
            }
            Assert.Equal("B", File.ReadAllText(root + "/renamed/sub/b.txt.tmp"));

            // The coroutines, as PreDownloadManger runs them: progress up to 1, then the zip is gone.
            CoroutineHost host = new GameObject("host").AddComponent<CoroutineHost>();
            List<float> progress = new List<float>();
            List<string> errors = new List<string>();
            // A copy kept back, because the next coroutine deletes dir.zip.
            File.Copy(root + "/dir.zip", root + "/copy.zip");
            host.StartCoroutine(ZipUtil.UnZipFileCoro(root + "/dir.zip", root + "/coro", "lydr_123", true, progress.Add, errors.Add));
            World.RunUntil(() => progress.Contains(1f), "unzip coroutine");
            Assert.Equal("A", File.ReadAllText(root + "/coro/a.txt"));
            Assert.Equal("B", File.ReadAllText(root + "/coro/sub/b.txt"));
            Assert.Equal(0f, progress[0]);
            // Progress starts at 0 and never goes down.
            Assert.True(progress.SequenceEqual(progress.OrderBy(p => p)));
            Assert.False(File.Exists(root + "/dir.zip"));
            // The archive is already gone, so this run reports one error.
            host.StartCoroutine(ZipUtil.UnZipFileCoro(root + "/dir.zip", root + "/coro", "lydr_123", true, progress.Add, errors.Add));
            World.Run(0.1f);
            Assert.Single(errors);
            progress.Clear();
            host.StartCoroutine(ZipUtil.UnZipStreamCoro(root + "/copy.zip", root + "/coro2", "lydr_123", progress.Add, errors.Add));
            World.RunUntil(() => progress.Contains(1f), "unzip stream coroutine");
            Assert.Equal("B", File.ReadAllText(root + "/coro2/sub/b.txt"));
            // A wrong password fails every entry: the error comes instead of progress 1, the zip stays.
            progress.Clear();
            host.StartCoroutine(ZipUtil.UnZipFileCoro(root + "/copy.zip", root + "/coro3", "other", true, progress.Add, errors.Add));
            World.RunUntil(() => errors.Count == 2, "unzip with a wrong password");
            host.StartCoroutine(ZipUtil.UnZipStreamCoro(root + "/copy.zip", root + "/coro3", "other", progress.Add, errors.Add));
            World.RunUntil(() => errors.Count == 3, "unzip stream with a wrong password");
            // So does a damaged archive.
            File.WriteAllText(root + "/bad.zip", "not a zip");
            host.StartCoroutine(ZipUtil.UnZipFileCoro(root + "/bad.zip", root + "/coro3", null, true, progress.Add, errors.Add));
            host.StartCoroutine(ZipUtil.UnZipStreamCoro(root + "/bad.zip", root + "/coro3", null, progress.Add, errors.Add));
            World.RunUntil(() => errors.Count == 5, "unzip of a damaged archive");
            Assert.DoesNotContain(1f, progress);
            // A failed run does not delete its archive, even with delete set to true.
            Assert.True(File.Exists(root + "/copy.zip"));

            using (Ionic.Zip.ZipFile evil = new Ionic.Zip.ZipFile())
            {
                evil.AddEntry("../evil.txt", "x");
                evil.AddEntry("ok/c.txt", "C");
                evil.Save(root + "/evil.zip");
            }
            ZipUtil.UnZipFile(root + "/evil.zip", root + "/safe", null);
            // An entry that climbs out of the target folder is not written outside it.
            Assert.False(File.Exists(root + "/evil.txt"));
            progress.Clear();
            host.StartCoroutine(ZipUtil.UnZipFileCoro(root + "/evil.zip", root + "/safe", null, false, progress.Add, errors.Add));
            // The coroutine reports that entry as an error, yet writes the entries that are
            // inside.
            World.RunUntil(() => errors.Count == 6, "unzip of a bad entry");
            Assert.False(File.Exists(root + "/evil.txt"));
            Assert.Equal("C", File.ReadAllText(root + "/safe/ok/c.txt"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GameRecord_SendsEachHigherStepToTheServer()
        {
            _ = World.Server;
            Global.Init();
            Engine.Reset();
            string records = Path.Combine(World.Server.DataPath, "records", "pcGameRecord.txt");
            if (File.Exists(records)) File.Delete(records);
            Func<string[]> sent = () => File.Exists(records) ? File.ReadAllLines(records) : new string[0];
            Global.m_iUserId = 7;
            PlayerPrefs.DeleteKey("BY_GameRecord_7");
            // BY_GameRecord is reached by reflection through Global's assembly.
            MethodInfo send = typeof(Global).Assembly.GetType("Happy_BuYus.Util.BY_GameRecord").GetMethod("SendNewbieStep", new[] { typeof(int) });

            float start = Time.time;
            // Only rising steps are sent: the 2 and the second 3 are skipped, and the stored step
            // is 5 at once.
            foreach (int step in new[] { 3, 2, 3, 5 }) send.Invoke(null, new object[] { step });
            Assert.Equal(5, PlayerPrefs.GetInt("BY_GameRecord_7"));
            World.Run(0.4f);
            // Nothing is sent within the first 0.4 s.
            Assert.Empty(sent());
            World.RunUntil(() => sent().Length == 1, "the first step");
            World.RunUntil(() => sent().Length == 2, "the second step");
            // The two sends are spread over at least a second.
            Assert.True(Time.time - start >= 1f);
            Assert.Equal(new[] { "7 3", "7 5" }, sent());
            // 4 is below the stored 5, so it is never sent.
            send.Invoke(null, new object[] { 4 });
            World.Run(1.5f);
            Assert.Equal(2, sent().Length);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MouseChange_ShowsTheCursorAndAClickEffectInTheLoginScene()
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            World.Load("BY_Login_QQGame");
            World.Run(0.9f);
            // No cursor at 0.9 s; by 1.1 s the custom cursor is set.
            Assert.Null(Cursor.texture);
            World.Run(0.2f);
            Assert.Equal("mouse_normal", Cursor.texture.name);
            Assert.Equal(new Vector2(20, 5), Cursor.hotspot);

            World.Do("key Mouse0");
            World.Run(0.05f);
            GameObject effect = World.Find("CenterAnchor/dj(Clone)");
            Assert.True(effect.activeSelf);
            // The effect appears at the NGUI mouse position, moved 4 units along x.
            Assert.Equal(BY_Util.GetMousePosNGUI() + new Vector3(4f, 0), effect.transform.localPosition);
            World.Run(0.7f);
            Assert.False(effect.activeSelf);
            World.Do("key Mouse0");
            World.Run(0.05f);
            Assert.True(effect.activeSelf);
            // The second click shows the same effect object again instead of making a new one.
            Assert.Equal(1, Engine.AllObjects().Count(g => g.name == "dj(Clone)"));

            World.Do("key F12");
            World.Run(0.05f);
            // F12 takes the custom cursor away.
            Assert.Null(Cursor.texture);
            Assert.DoesNotContain(Engine.Exceptions, e => e.ToString().Contains("BY_MouseChange"));
        }

        [Fact]
        public void InputNavigator_TabMovesToTheNextEnabledInputOfTheForm()
        {
            _ = World.Server;
            PlayerPrefs.SetInt("BY_NewProtocol_0", 1);
            // Stored login type 1 makes the scene open the account login panel, where the create
            // button is.
            PlayerPrefs.SetInt("BY_LastLoginType", 1);
            World.Load("BY_Login_QQGame");
            World.RunUntil(() => World.Player.Show().Contains("account_Create_Btn"), "the account login panel");
            World.Do("click account_Create_Btn");
            World.Run(0.1f);
            const string form = "BY_CreateAccountPanel/root/";
            // Presses Tab, waits a twentieth of a second and returns the name of the input that is
            // then selected.
            Func<string> selected = () =>
            {
                World.Do("key Tab");
                World.Run(0.05f);
                return UIInput.selection.name;
            };
            // Nothing selected yet: the first Tab goes to the first input.
            Assert.Equal("account_input", selected());
            World.Do("type " + form + "account_input tom0001");
            // Typing selects that input, so Tab moves on from where the typing happened.
            Assert.Equal("password1_input", selected());
            // Back to the account by hand, then on again.
            World.Do("type " + form + "account_input tom0002");
            Assert.Equal("password1_input", selected());
            World.Find(form + "password2_input").GetComponent<UIInput>().enabled = false;
            // A disabled input is skipped.
            Assert.Equal("name_input", selected());
            World.Do("type " + form + "verification_input 1234");
            // From the last input, Tab wraps to the first.
            Assert.Equal("account_input", selected());
            // Every input disabled: Tab leaves the selection as it is, and the game goes on.
            foreach (UIInput input in World.Find("BY_CreateAccountPanel").GetComponentsInChildren<UIInput>()) input.enabled = false;
            Assert.Equal("account_input", selected());
            Assert.DoesNotContain(Engine.Exceptions, e => e.ToString().Contains("BY_InputNavigator"));
        }

        [Fact]
        public void PanelWithoutTweens_EntersAndLeavesAtOnce()
        {
            _ = World.Player;
            Engine.Reset();
            GameObject root = new GameObject("PlainPanel");
            // The collider lets World.Click hit the panel's root.
            root.AddComponent<BoxCollider>();
            BY_BasePanelNew panel = root.AddComponent<BY_BasePanelNew>();
            int clicks = 0;
            panel.registerMouseClick(go => clicks++);
            panel.AddClick(root);
            panel.InitBase();
            root.SetActive(false); // as SetParent leaves a new singleton
            panel.EnterScene();
            // With no tweens, EnterScene shows the panel at once and LeaveScene hides it at once.
            Assert.True(root.activeSelf);
            panel.LeaveScene();
            Assert.False(root.activeSelf);
            panel.EnterScene();
            World.Click("PlainPanel");
            // The click goes through AddClick to the callback given to registerMouseClick, exactly
            // once.
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void TweenAlphaSpine_SkeletonAlphaFollowsThePanelTween()
        {
            _ = World.Player;
            Engine.Reset();
            GameObject root = new GameObject("SpinePanel");
            root.AddComponent<UIPanel>();
            GameObject fish = new GameObject("fish");
            fish.transform.SetParent(root.transform, false);
            SkeletonAnimation skeleton = fish.AddComponent<SkeletonAnimation>();
            SpinePanel panel = root.AddComponent<SpinePanel>();
            panel.InitBase();
            Assert.IsType<TweenAlphaSpine>(root.GetComponent<TweenAlpha>());
            Assert.Equal(0f, root.GetComponent<UIPanel>().alpha);

            panel.EnterScene();
            Frames(5, 0.05f);
            // A quarter of the way through the 0.5 s fade the skeleton is partly shown, at the
            // same alpha as the panel.
            Assert.InRange(skeleton.skeleton.A, 0.2f, 0.8f);
            Assert.Equal(root.GetComponent<UIPanel>().alpha, skeleton.skeleton.A, 4);
            Frames(10, 0.05f);
            // Past 0.5 s the fade is done.
            Assert.Equal(1f, skeleton.skeleton.A);

            panel.LeaveScene();
            Frames(12, 0.05f);
            Assert.Equal(0f, skeleton.skeleton.A);
            // LeaveScene plays the fade back to 0 and then hides the panel.
            Assert.False(root.activeSelf);

            // A fade-out tween (1 to 0): the skeleton fades out with the panel.
            TweenAlpha fade = root.GetComponent<TweenAlpha>();
            (fade.from, fade.to) = (1f, 0f);
            root.SetActive(true);
            fade.PlayForward();
            Frames(3, 0.05f);
            // Three frames into the 1-to-0 tween the skeleton is part faded and still matches the
            // panel's alpha.
            Assert.InRange(skeleton.skeleton.A, 0.5f, 0.95f);
            Assert.Equal(root.GetComponent<UIPanel>().alpha, skeleton.skeleton.A, 4);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
