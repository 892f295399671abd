// The installer (InstallerScene) as the player runs it against the server stand-in: start-up,
// version check and update, module download, pre-download, game start, buttons, test environment;
// then the rules the downloads rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Happy_BuYu;
using Happy_BuYu.GlobalVO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UserFobidden;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tests share static state (the installer's globals, the server's data folder and the
    /// resource root), so each test calls Serve before Start. Serve rebuilds the server's files and
    /// empties the installed resources, and Start loads a fresh installer scene and clears what the
    /// last run left behind.
    /// </summary>
    public class InstallerTests
    {
        /// <summary>
        /// Holds the progress label's text for every frame RunUntil runs while the installer scene
        /// is active. Start clears it, so it only holds texts from the current run. This lets
        /// asserts find progress lines that are shown for only a frame or two.
        /// </summary>
        private static readonly List<string> Texts = new List<string>();

        /// <summary>
        /// The server's data folder. Serve rewrites its res tree and version.json on every call.
        /// </summary>
        private static string Data { get { return World.Server.DataPath; } }
        private static string Root { get { return Global.GetReourceRoot(); } }
        /// <summary>
        /// Module files are installed here under their module name, next to a local copy of each
        /// module's CRC list.
        /// </summary>
        private static string Bundle { get { return Root + "/Catchfish_Data/bundle/data/"; } }
        /// <summary>
        /// Pre-download archives are saved here under module and version (fish_3), then unpacked
        /// into a folder named after the module.
        /// </summary>
        private static string Yoo { get { return Root + "/Catchfish_Data/yoo/"; } }
        /// <summary>
        /// Read fresh on every access, so it always matches the archive that the last Serve copied.
        /// </summary>
        private static byte[] Zip { get { return File.ReadAllBytes(Data + "/res/prozip/fish_3.zip"); } }

        /// <summary>The server's resources as built and its version reply with these fields; an empty resource root.</summary>
        private static void Serve(int update = 0, int force = 0, int yoo = 1, int login = 0)
        {
            // The pristine data built next to the tests. Copying it back over the server's res
            // tree undoes the edits earlier tests made, such as appended CRC lines, deleted files
            // and changed replies.
            string built = Path.Combine(AppContext.BaseDirectory, "data");
            if (Directory.Exists(Data + "/res")) Directory.Delete(Data + "/res", true);
            foreach (string file in Directory.GetFiles(built + "/res", "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(Data + "/res", Path.GetRelativePath(built + "/res", file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
            // The version reply starts from the built file, with only these four flags replaced by
            // 0/1 values. For example, yoo: 0 and login: 1 show up as
            // AppUpdate.isDotUseYooDownload false and AppUpdate.isDotUseLogin true.
            JObject version = JObject.Parse(File.ReadAllText(built + "/version.json"));
            version["update"] = update;
            version["isForceUpdate"] = force;
            version["isDotUseYoo"] = yoo;
            version["isDotUseLogin"] = login;
            File.WriteAllText(Data + "/version.json", version.ToString());
            // Global is reinitialised before Root is read to clear the resource root.
            Global.Init();
            // Catchfish_Data holds both Bundle and Yoo, so deleting it forces every module and
            // pre-download to be fetched again.
            if (Directory.Exists(Root + "/Catchfish_Data")) Directory.Delete(Root + "/Catchfish_Data", true);
            // These files are removed so that waits on their existence only see files made by this
            // run. Catchfish.run is left in place, and tests that remove it put it back
            // themselves.
            foreach (string name in new[] { "Installer.exe", "Installer.log", "Catchfish.log" }) File.Delete(Root + "/" + name);
        }

        /// <summary>The player starts the installer.</summary>
        private static void Start()
        {
            World.Load("InstallerScene");
            // The last test's installer, destroyed by the load, marked the app as quitting.
            Global.isQuitApp = false;
            // Each start begins with the installer marked as shown. The pre-download test checks
            // that the installer clears this flag when it hides itself.
            PlatformAPI_WIN32.hadShow = true;
            // Lets URL asserts see only the pages opened during this run.
            Application.OpenedURLs.Clear();
            Texts.Clear();
        }

        /// <summary>Runs frames until the condition, keeping the progress texts; the installer throws nothing.</summary>
        private static void RunUntil(Func<bool> condition, string what)
        {
            // Checks run before the condition on every frame, but only while the installer scene
            // is active. Once the login scene loads, exceptions and progress texts are no longer
            // checked.
            World.RunUntil(() =>
            {
                if (Engine.ActiveSceneName == "InstallerScene")
                {
                    Assert.Empty(Engine.Exceptions);
                    Texts.Add(Text("loading/percent"));
                }
                return condition();
            }, what);
        }

        /// <summary>
        /// Text and Shown look the object up by path on every call, so they see whatever instance
        /// the scene holds at that moment.
        /// </summary>
        private static string Text(string path) { return World.Find(path).GetComponent<UILabel>().text; }
        /// <summary>
        /// activeInHierarchy counts an object as hidden when any of its parents is inactive.
        /// </summary>
        private static bool Shown(string path) { return World.Find(path).activeInHierarchy; }
        private static bool InLogin() { return Engine.ActiveSceneName == "BY_Login_QQGame"; }
        /// <summary>
        /// Falls back to "" when the config has no customer service entry. The quit and alert tests
        /// compare opened URLs against this value.
        /// </summary>
        private static string Support { get { return BY_CenterConfig.GetString("main", "customer_service_url", ""); } }

        [Fact]
        public void StartUpAppliesTheSettingsAndSlidesTheBackgrounds()
        {
            Serve(update: 1); // the version question holds the installer on its scene
            Start();
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Equal(3, QualitySettings.GetQualityLevel());
            // Checks the frame rate, quality level, window size and resource root that start-up
            // applies, before any frame runs.
            Assert.Equal((1440, 862), (Screen.width, Screen.height));
            Assert.Equal(Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "GameRes")), Path.GetFullPath(Root));
            // The backgrounds slide after 2 s and then every 5 s. At 2.4 s bg1 is between its
            // ends. By 2.9 s bg0 has left (-1440) and bg1 sits at 0. Five seconds later they have
            // swapped.
            World.Run(0.1f);
            Assert.Matches("^版本号：\\d", Text("Installer/version"));
            Transform bg0 = World.Find("Installer/bg0").transform, bg1 = World.Find("Installer/bg1").transform;
            World.Run(2.3f);
            Assert.InRange(bg1.localPosition.x, 1f, 1439f);
            World.Run(0.5f);
            Assert.Equal((-1440f, 0f), (bg0.localPosition.x, bg1.localPosition.x));
            World.Run(5f);
            Assert.Equal((0f, -1440f), (bg0.localPosition.x, bg1.localPosition.x));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NewVersionIsAskedForThenTheNewInstallerIsFetchedAndStarted()
        {
            // A forced update hides the close button, so the only way on is to accept. The Yoo and
            // login flags from the reply are checked on the AppUpdate statics.
            Serve(update: 1, force: 1, yoo: 0, login: 1);
            Start();
            RunUntil(() => Shown("VersionPanel"), "the version question");
            Assert.False(Shown("VersionPanel/close"));
            Assert.Equal(("1.0.1", false, true), (Global.LaunchVersion, AppUpdate.isDotUseYooDownload, AppUpdate.isDotUseLogin));
            Assert.Equal(new[] { "base", "lobby" }, AppUpdate.moduleNameArray);
            World.Do("click VersionPanel/btn");
            // Accepting downloads the server's Installer.exe into the resource root, with the
            // downloaded amount in the progress text, and then asks the app to quit.
            RunUntil(() => Engine.QuitRequested, "the installer to quit");
            Assert.Equal(File.ReadAllBytes(Data + "/res/installer/Installer.exe"), File.ReadAllBytes(Root + "/Installer.exe"));
            Assert.Contains(Texts, t => t.StartsWith("已下载："));
            // World.RunUntil is called directly here, since the per-frame checks are not wanted
            // after the quit. The new installer writes Installer.log when it runs, and no module
            // is fetched before that.
            World.RunUntil(() => File.Exists(Root + "/Installer.log"), "the new installer to start");
            Assert.False(Directory.Exists(Bundle));

            // Not forced: the question may be declined, and the installer goes on.
            Serve(update: 1);
            Start();
            RunUntil(() => Shown("VersionPanel"), "the version question");
            World.Do("click VersionPanel/close");
            RunUntil(InLogin, "the login scene");
            Assert.False(File.Exists(Root + "/Installer.exe"));
        }

        [Fact]
        public void FailuresOfTheVersionCheckShowTheAlert()
        {
            Serve();
            // With no version.json on the server, the version request fails. The alert that
            // follows has no close button, so its only answer opens the support page and quits.
            File.Delete(Data + "/version.json");
            Start();
            RunUntil(() => Shown("AlertPanel"), "the alert");
            Assert.Equal("获取版本信息失败，请检查网络或联系客服", Text("AlertPanel/txt"));
            Assert.False(Shown("AlertPanel/close"));
            World.Do("click AlertPanel/btn");
            Assert.Equal(new[] { Support }, Application.OpenedURLs);
            Assert.True(Engine.QuitRequested);

            // The new installer can't be had.
            Serve(update: 1, force: 1);
            // Accepting a forced update whose installer is missing shows the download-failure
            // alert and does not quit.
            File.Delete(Data + "/res/installer/Installer.exe");
            Start();
            RunUntil(() => Shown("VersionPanel"), "the version question");
            World.Do("click VersionPanel/btn");
            RunUntil(() => Shown("AlertPanel"), "the alert");
            Assert.Equal("下载安装包失败！请联系客服人员", Text("AlertPanel/txt"));
            Assert.False(Engine.QuitRequested);

            // The game program is missing from the resource root and can't be had: no module is fetched.
            Serve();
            // The game program is removed both on the server and in the resource root, so the
            // installer has to fetch it and cannot.
            File.Delete(Data + "/res/game/Catchfish.run");
            File.Delete(Root + "/Catchfish.run");
            try
            {
                Start();
                RunUntil(() => Shown("AlertPanel"), "the alert");
                Assert.Equal("下载安装包失败！请联系客服人员", Text("AlertPanel/txt"));
                Assert.False(Directory.Exists(Bundle));

                // Its host answers the size query without a length.
                TcpListener host = new TcpListener(IPAddress.Loopback, 0);
                host.Start();
                Task.Run(() =>
                {
                    using (TcpClient client = host.AcceptTcpClient())
                    using (StreamReader reader = new StreamReader(client.GetStream()))
                    {
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\n\r\n"));
                    }
                });
                string config = Path.Combine(World.Temp, "Resources", "CenterConfig.txt"), settings = File.ReadAllText(config);
                // Points the config's game download prefix at the listener. BY_CenterConfig.Init
                // reloads the config so the next start uses it.
                File.WriteAllText(config, settings.Replace(World.Server.Url + "/game/", "http://127.0.0.1:" + ((IPEndPoint)host.LocalEndpoint).Port + "/"));
                BY_CenterConfig.Init();
                try
                {
                    Start();
                    RunUntil(() => Shown("AlertPanel"), "the alert");
                    Assert.Equal("下载安装包失败！请联系客服人员", Text("AlertPanel/txt"));
                }
                finally
                {
                    // Puts the config back and stops the listener even when an assert fails, so
                    // later tests download from the server again.
                    File.WriteAllText(config, settings);
                    BY_CenterConfig.Init();
                    host.Stop();
                }
            }
            finally
            {
                // Serve never restores files in the root outside Catchfish_Data, so the game
                // program is copied back from the built data here.
                File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "res", "game", "Catchfish.run"), Root + "/Catchfish.run");
            }
        }

        [Fact]
        public void ModulesAreDownloadedThenTheLoginOpens()
        {
            Serve();
            Start();
            RunUntil(InLogin, "the login scene");
            foreach (string module in new[] { "base", "lobby" })
            {
                string[] lines = File.ReadAllLines(Data + "/res/package/" + module + ".crc");
                // Blank lines in the local CRC list are ignored, and order does not matter, so the
                // installed list must hold exactly the server's entries.
                Assert.Equal(lines.OrderBy(l => l), File.ReadAllLines(Bundle + module + ".crc").Where(l => l.Length > 0).OrderBy(l => l));
                foreach (string[] f in lines.Select(l => l.Split('|')))
                {
                    // Each CRC line is path|crc|size. The server stores the file as path_crc, and
                    // it is installed as the plain path. For example,
                    // config/setting.txt|302336d5|16 is fetched from config/setting.txt_302336d5.
                    Assert.Equal(File.ReadAllBytes(Data + "/res/package/" + module + "/" + f[0] + "_" + f[1]), File.ReadAllBytes(Bundle + module + "/" + f[0]));
                }
            }
            // These progress lines appear only briefly, so they are checked in the texts RunUntil
            // gathered.
            Assert.Contains("获取资源网络配置中(2/2)    100%", Texts);
            Assert.Contains(Texts, t => t.StartsWith("完整资源下载：") && t.Contains("/40B  速度："));
            Assert.Contains("核心资源下载完成    100%", Texts);
        }

        [Fact]
        public void PreDownloadZipIsFetchedThenUnpackedWithItsPassword()
        {
            Serve(login: 1);
            Start();
            // Waiting for the full length as well as the quit makes sure the archive is completely
            // written before it is compared.
            RunUntil(() => Engine.QuitRequested && new FileInfo(Yoo + "fish_3").Length == Zip.Length, "the pre-download");
            Assert.Equal(Zip, File.ReadAllBytes(Yoo + "fish_3"));
            // The first start only saves the archive. It is unpacked into Yoo/fish on the next
            // start, as the asserts after the second quit show.
            Assert.False(Directory.Exists(Yoo + "fish"));

            Start();
            RunUntil(() => Engine.QuitRequested, "the second start to quit");
            Assert.Equal("fish module 3\n", File.ReadAllText(Yoo + "fish/fish.txt"));
            Assert.Equal("sea map 3\n", File.ReadAllText(Yoo + "fish/map/sea.txt"));
        }

        [Fact]
        public void GameProgramIsStartedAndTheHiddenInstallerQuitsAfterThePreDownload()
        {
            // login: 1 leads to the pre-download and the game program. The installer stays on its
            // own scene and hides itself (hadShow becomes false) instead of loading the login
            // scene.
            Serve(login: 1);
            Start();
            RunUntil(() => Engine.QuitRequested, "the installer to quit");
            Assert.Equal("InstallerScene", Engine.ActiveSceneName);
            Assert.False(PlatformAPI_WIN32.hadShow);
            Assert.True(File.Exists(Yoo + "fish_3"));
            World.RunUntil(() => File.Exists(Root + "/Catchfish.log") && File.ReadAllText(Root + "/Catchfish.log").Length > 0, "the game program");
            // The game program's log starts with the user ID it was started with.
            Assert.StartsWith("Catchfish started: " + Global.m_iUserId + " ", File.ReadAllText(Root + "/Catchfish.log"));
        }

        [Fact]
        public void QuitAsksFirstAndCustomerServiceOpensTheSupportPage()
        {
            Serve(update: 1);
            Start();
            RunUntil(() => Shown("VersionPanel"), "the version question");
            // The version question is open, so these buttons are checked while another panel
            // shows. The customer service button opens the support page on the server.
            World.Do("click btnCustomer");
            Assert.StartsWith(World.Server.Url + "/", Support);
            Assert.Equal(new[] { Support }, Application.OpenedURLs);
            World.Do("click btnQuit");
            Assert.Equal("您确定要退出吗？", Text("AlertPanel/txt"));
            // Closing the quit question hides it without quitting. Only its confirm button quits.
            World.Do("click AlertPanel/close");
            Assert.False(Shown("AlertPanel"));
            Assert.False(Engine.QuitRequested);
            World.Do("click btnQuit");
            World.Do("click AlertPanel/btn");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void DialogCallbackMayOpenTheNextDialog()
        {
            Serve(update: 1);
            Start();
            RunUntil(() => Shown("VersionPanel"), "the version question");
            List<int> answers = new List<int>();
            // A confirm whose callback asks again, as a retry prompt does: each dialog gets its own one answer.
            AlertPanel.Show("a", t => { answers.Add(t); if (t == 1) AlertPanel.Show("b", u => answers.Add(10 + u), true); }, true);
            World.Do("click AlertPanel/btn");
            Assert.Equal("b", Text("AlertPanel/txt"));
            World.Do("click AlertPanel/close");
            VersionPanel.Show("a", t => { answers.Add(t); if (t == 1) VersionPanel.Show("b", u => answers.Add(10 + u), true); }, true);
            World.Do("click VersionPanel/btn");
            Assert.Equal("b", Text("VersionPanel/txt"));
            World.Do("click VersionPanel/close");
            Assert.Equal(new[] { 1, 10, 1, 10 }, answers);
        }

        [Fact]
        public void TestEnvironmentChoosesChannelServerAndDownloadFirst()
        {
            Serve(update: 1);
            // A static flag, so it is cleared in finally to keep the test environment out of the
            // other tests.
            Global.IsTestEve = true;
            try
            {
                Start();
                World.Run(0.1f);
                Assert.True(Shown("SelectChannel"));
                Assert.False(Shown("VersionPanel"));
                World.Do("click SelectChannel");
                // Picking a row sets Global.CurrChannel and the channel label, then closes the
                // list.
                World.Do("click node_select/10002");
                Assert.Equal((10002, "渠道10002", false), (Global.CurrChannel, Text("lab_channel"), Shown("node_select")));
                World.Do("click togServer");
                World.Do("click tog_SelectDownload");
                Assert.True(Global.IsUserSelfServer && Global.IsTestSelectResDownload && Shown("tog_A") && Shown("Input"));
                World.Do("click tog_A");
                Assert.Equal("A", Global.resDownloadFile);
                // A typed name replaces the toggle's choice for the download file.
                World.Do("type Input B2");
                Assert.Equal("B2", Global.resDownloadFile);
                World.Do("click btn_sure");
                Assert.False(Shown("SelectChannel"));
                RunUntil(() => Shown("VersionPanel"), "the version question");
            }
            finally
            {
                Global.IsTestEve = false;
            }
        }

        [Fact]
        public void OnlyNewChangedOrMissingFilesAreDownloadedAgain()
        {
            Serve();
            Start();
            RunUntil(InLogin, "the login scene");
            // The local file is changed but its CRC line stays the same, so it is kept. This shows
            // the installer compares CRC lists, not file contents. The deleted lobby file is
            // fetched again.
            File.WriteAllText(Bundle + "base/ui/logo.txt", "kept");
            File.Delete(Bundle + "lobby/lobby.txt");
            string list = Data + "/res/package/base.crc";
            // The new line says crc 2 and size 3, which matches the 3 bytes of "v2\n" stored as
            // setting.txt_2. The changed file is replaced, and the local list takes the new line.
            File.WriteAllText(list, File.ReadAllText(list).Replace("config/setting.txt|302336d5|16", "config/setting.txt|2|3"));
            File.WriteAllText(Data + "/res/package/base/config/setting.txt_2", "v2\n");

            Start();
            RunUntil(InLogin, "the login scene");
            Assert.Equal("kept", File.ReadAllText(Bundle + "base/ui/logo.txt"));
            Assert.Equal("lobby v1\n", File.ReadAllText(Bundle + "lobby/lobby.txt"));
            Assert.Equal("v2\n", File.ReadAllText(Bundle + "base/config/setting.txt"));
            Assert.Contains("config/setting.txt|2|3", File.ReadAllLines(Bundle + "base.crc"));
        }

        [Fact]
        public void PreDownloadResumesFromAPartialFile()
        {
            Serve(login: 1);
            Directory.CreateDirectory(Yoo);
            // The first 100 bytes are in place, so only the rest of the archive should be
            // requested.
            File.WriteAllBytes(Yoo + "fish_3", Zip.Take(100).ToArray());
            Start();
            RunUntil(() => Engine.QuitRequested && new FileInfo(Yoo + "fish_3").Length >= Zip.Length, "the pre-download");
            // A short extra run lets the last write reach the file before its bytes are compared.
            World.Run(0.2f);
            Assert.Equal(Zip, File.ReadAllBytes(Yoo + "fish_3"));
        }

        [Fact]
        public void PreDownloadThatFailsIsTriedAgain()
        {
            Serve(login: 1);
            Directory.CreateDirectory(Yoo);
            File.WriteAllBytes(Yoo + "fish_3", Zip.Take(100).ToArray());
            using (ConsoleLog log = new ConsoleLog())
            {
                // Another program holds the partial file at first, so the first try cannot write it.
                using (new FileStream(Yoo + "fish_3", FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    Start();
                    // Exactly one logged failure, or a quit, ends the wait. The stream is released
                    // after this, so the next try can succeed.
                    RunUntil(() => log.Count("预下载包出错:fish") == 1 || Engine.QuitRequested, "a failed try");
                }
                RunUntil(() => Engine.QuitRequested, "the pre-download");
                World.Run(0.2f);
                // The retry completes the download only once.
                Assert.Equal(1, log.Count("fish下载完成"));
            }
            Assert.Equal(Zip, File.ReadAllBytes(Yoo + "fish_3"));
        }

        [Fact]
        public void FileIsTriedFiveTimesThenTheAlertShows()
        {
            Serve();
            string list = Data + "/res/package/base.crc";
            // The server has no file for this line yet, so each try fails. Its size 4 matches the
            // "late" written later.
            File.AppendAllText(list, "ui/late.txt|1|4\n");
            Start();
            RunUntil(() => Text("loading/percent").StartsWith("完整资源下载："), "the module files");
            float start = Engine.time;
            // Still on the installer after 2.5 s of failed tries. Once the file appears, a later
            // try fetches it and the login opens.
            RunUntil(() => Engine.time > start + 2.5f, "two failed tries");
            Assert.Equal("InstallerScene", Engine.ActiveSceneName);
            File.WriteAllText(Data + "/res/package/base/ui/late.txt_1", "late");
            RunUntil(InLogin, "the login scene");
            Assert.Equal("late", File.ReadAllText(Bundle + "base/ui/late.txt"));

            Serve();
            File.AppendAllText(list, "ui/never.txt|1|4\n");
            Start();
            RunUntil(() => Shown("AlertPanel"), "the alert");
            Assert.Equal("文件下载失败，请检查网络或联系客服", Text("AlertPanel/txt"));
            // After the tries run out, the alert stays and nothing moves on. Its button opens the
            // support page and quits.
            World.Run(2f);
            Assert.Equal("InstallerScene", Engine.ActiveSceneName);
            World.Do("click AlertPanel/btn");
            Assert.Equal(new[] { Support }, Application.OpenedURLs);
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void PathsOutsideTheirFolderAreRefused()
        {
            Serve(login: 1);
            // base/../../escape.txt under Bundle would resolve to
            // Catchfish_Data/bundle/escape.txt, and the module path similarly stays under Root.
            // The search of Root below would therefore find any file written outside its folder.
            File.AppendAllText(Data + "/res/package/base.crc", "../../escape.txt|1|3\n");
            string reply = Data + "/res/predownload.json";
            // The pre-download reply names the module with a path after the bar. The installer
            // must log it as invalid and still fetch fish.
            File.WriteAllText(reply, File.ReadAllText(reply).Replace("\"fish\"", "\"fish|../../escape\""));
            using (ConsoleLog log = new ConsoleLog())
            {
                Start();
                RunUntil(() => Engine.QuitRequested, "the installer to quit");
                Assert.Equal(1, log.Count("资源路径无效：../../escape.txt"));
                Assert.Equal(1, log.Count("预下载模块路径无效:../../escape"));
            }
            // Refused entries are logged once each and skipped, while the valid files of the same
            // list and reply are still installed.
            Assert.True(File.Exists(Bundle + "base/ui/logo.txt"));
            Assert.True(File.Exists(Yoo + "fish_3"));
            Assert.Empty(Directory.GetFiles(Root, "escape*", SearchOption.AllDirectories));
        }
    }
}
