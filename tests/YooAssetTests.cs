// The YooAsset patch flow: the installer's download of both packages, "download all" in
// the login scene, the retry of a failed step, loading downloaded assets with YooAssetUtil, the
// built-in file query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Happy_BuYu;
using Happy_BuYu.Common;
using Happy_BuYu.Login;
using Newtonsoft.Json.Linq;
using UniFramework.Event;
using UnityEngine;
using Xunit;
using YooAsset;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so each test that
    /// rewrites the server's version reply through Start gets the built copy back afterwards.
    /// </summary>
    public class YooAssetTests : IDisposable
    {
        /// <summary>
        /// Shared by Start and RunUntil: Start clears it, and RunUntil adds the installer's
        /// progress label once per frame, so tests can search the texts of a whole run.
        /// </summary>
        private static readonly List<string> Texts = new List<string>();

        private static string CacheRoot { get { return Global.GetReourceRoot() + "/Catchfish_Data/yoo"; } }

        /// <summary>
        /// A fresh start of the installer with the version reply on the YooAsset path: no event
        /// listeners or packages of an earlier run, optionally an empty cache.
        /// </summary>
        private static void Start(bool clearCache)
        {
            // The built reply under the test output stays untouched and is the source for both
            // this rewrite and the restore in Dispose.
            string built = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "version.json"));
            JObject version = JObject.Parse(built);
            version["update"] = 0;
            version["isDotUseYoo"] = 0;
            version["isDotUseLogin"] = 0;
            File.WriteAllText(Path.Combine(World.Server.DataPath, "version.json"), version.ToString());
            // Listeners and packages of an earlier test are destroyed before the scene loads, so
            // the installer sets up its events and packages anew.
            UniEvent.Destroy();
            YooAssets.Destroy();
            // With false the cache of the previous run stays, which the first test uses to check
            // that a second start downloads nothing.
            if (clearCache && Directory.Exists(CacheRoot)) Directory.Delete(CacheRoot, true);
            World.Load("InstallerScene");
            // Reset so a quit flag set in an earlier test does not carry into this run.
            Global.isQuitApp = false;
            Texts.Clear();
        }

        /// <summary>Runs frames until the condition, keeping the installer's progress texts; it throws nothing.</summary>
        private static void RunUntil(Func<bool> condition, string what)
        {
            World.RunUntil(() =>
            {
                // Installer objects exist only in that scene, so after the login loads the label
                // lookup and exception check are skipped.
                if (Engine.ActiveSceneName == "InstallerScene")
                {
                    Assert.Empty(Engine.Exceptions);
                    Texts.Add(World.Find("Installer/loading/percent").GetComponent<UILabel>().text);
                }
                // The condition is tested after the label is recorded, so the text of the last
                // installer frame is kept.
                return condition();
            }, what);
        }

        /// <summary>The server's version reply as built, for the other tests.</summary>
        public void Dispose()
        {
            // Overwrite is true because the server file already exists.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "data", "version.json"), Path.Combine(World.Server.DataPath, "version.json"), true);
        }

        private static bool InLogin() { return Engine.ActiveSceneName == "BY_Login_QQGame"; }

        private static bool AlertShown() { return World.Find("UI_Root/AlertPanel").activeSelf; }

        [Fact]
        public void InstallerDownloadsWhatTheCacheLacksThenTheLoginOpens()
        {
            Start(true);
            RunUntil(InLogin, "the login scene");
            // Five files are expected on an empty cache, shown at 100 percent.
            Assert.Contains("资源下载中:  5/5 0.0MB/0.0MB    100%", Texts);
            // Every server file except the manifests must be cached under its package, chosen by
            // the "sound" prefix, with the same content; bgm.rawfile alone must be absent or
            // differ.
            foreach (string file in Directory.GetFiles(Path.Combine(World.Server.DataPath, "yoo")))
            {
                if (Path.GetFileName(file).StartsWith("PackageManifest_")) continue;
                string package = Path.GetFileName(file).StartsWith("sound") ? "SoundPackage" : "DefaultPackage";
                string cached = CacheRoot + "/" + package + "/CacheFiles/" + Path.GetFileName(file);
                Assert.Equal(!file.EndsWith("bgm.rawfile"), File.Exists(cached) && File.ReadAllText(cached) == File.ReadAllText(file));
            }

            // Second run keeps the cache, so no download text may appear and only the completion
            // text.
            Start(false);
            RunUntil(InLogin, "the login scene");
            Assert.DoesNotContain(Texts, t => t.StartsWith("资源下载中"));
            Assert.Contains("资源更新完成！    100%", Texts);
        }

        [Fact]
        public void DownloadAllInTheLoginShowsTheLoadPanelUntilTheEnd()
        {
            // The login scene started directly: no YooAsset run of the installer in this process.
            typeof(YooAssetInit).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The cache is emptied as well, so "download all" has every file to fetch.
            UniEvent.Destroy();
            YooAssets.Destroy();
            if (Directory.Exists(CacheRoot)) Directory.Delete(CacheRoot, true);
            World.Load("BY_Login_QQGame");
            string shark = CacheRoot + "/DefaultPackage/CacheFiles/defaultpackage_shark.bundle";
            // Half a second lets the login scene start before the button is clicked, and the
            // second after it gives the alert time to open.
            World.Run(0.5f);
            World.Do("click btn_allUpdate");
            World.Run(1f);
            Assert.StartsWith("下载完整资源包", BY_AlertPanel.GetInstance().messageContent.text);
            World.Do("click alert_confirm_btn");
            BY_LoadPanel load = BY_LoadPanel.GetInstance();
            UILabel percent = load.transform.Find("loadingPart/percent").GetComponent<UILabel>();
            List<string> texts = new List<string>();
            // Each frame checks that the load panel is visible exactly while Global.IsDownloadAll
            // is true, and the loop ends when the panel hides.
            World.RunUntil(() =>
            {
                texts.Add(percent.text);
                Assert.Equal(load.gameObject.activeSelf, Global.IsDownloadAll);
                return !load.gameObject.activeSelf;
            }, "the load panel to hide");
            Assert.Contains("资源下载中:  5/5 0.0MB/0.0MB    100%", texts);
            Assert.True(File.Exists(shark));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void FailedStepIsRetriedOnceThenTheAlertShows()
        {
            // Both server files are saved as bytes so the finally block can put them back even if
            // an assertion fails.
            string file = Path.Combine(World.Server.DataPath, "yoo", "defaultpackage_fishconfig.bundle");
            string version = Path.Combine(World.Server.DataPath, "yoo", "PackageManifest_DefaultPackage.version");
            byte[] fileBytes = File.ReadAllBytes(file);
            byte[] versionBytes = File.ReadAllBytes(version);
            try
            {
                // With the bundle gone from the server, its download fails.
                File.Delete(file);
                Start(true);
                int failures = 0;
                // The listener is added after Start because Start destroys all listeners.
                UniEvent.AddListener(typeof(PatchEventDefine.WebFileDownloadFailed), m => failures++);
                RunUntil(AlertShown, "the alert");
                // Two failures means the first try and one retry before the alert.
                Assert.Equal(2, failures);
                Assert.Contains("资源文件defaultpackage_fishconfig.bundle下载失败", World.Find("UI_Root/AlertPanel/txt").GetComponent<UILabel>().text);
                World.Do("click UI_Root/AlertPanel/btn");
                // The alert's button ends the app.
                Assert.True(Engine.QuitRequested);

                File.WriteAllBytes(file, fileBytes);
                // The bundle is back, and the missing version file makes the version request fail
                // instead.
                File.Delete(version);
                Start(true);
                // The earlier listener was destroyed by Start, so only the new one counts.
                failures = 0;
                UniEvent.AddListener(typeof(PatchEventDefine.PackageVersionUpdateFailed), m => failures++);
                RunUntil(AlertShown, "the alert");
                Assert.Equal(2, failures);
                Assert.StartsWith("资源版本号获取失败", World.Find("UI_Root/AlertPanel/txt").GetComponent<UILabel>().text);
            }
            finally
            {
                File.WriteAllBytes(file, fileBytes);
                File.WriteAllBytes(version, versionBytes);
            }
        }

        [Fact]
        public void DownloadedAssetsLoadByNameAndGameSceneHandlesAreReleased()
        {
            Start(true);
            RunUntil(InLogin, "the login scene");
            // Each test asset is a TextAsset whose text begins with its name, so the prefix shows
            // which asset was loaded.
            Object shark = YooAssetUtil.GetAsset("Assets/GameRes/Fish/shark.prefab");
            Assert.StartsWith("shark: ", ((TextAsset)shark).text);
            // A short path plus the "_big" argument gives the shark_big asset.
            Assert.StartsWith("shark_big: ", ((TextAsset)YooAssetUtil.GetAsset("Fish/shark.prefab", "_big")).text);

            // An empty scene file is written so BY_Game can load, and it is deleted right after
            // the load.
            string scene = Path.Combine(Engine.BasePath, "Scenes", "BY_Game.view");
            File.WriteAllText(scene, "# the game scene, empty\n");
            try
            {
                Engine.LoadScene("BY_Game");
            }
            finally
            {
                File.Delete(scene);
            }
            // The asynchronous load completes over frames, so frames run until the task is done.
            Task<Object> config = YooAssetUtil.GetAssetAsync("Config/fishconfig.json").AsTask();
            World.RunUntil(() => config.IsCompleted, "the asynchronous load");
            Assert.StartsWith("fish_config: ", ((TextAsset)config.Result).text);
            // The short name returns the same object that was loaded before the scene change.
            Assert.Same(shark, YooAssetUtil.GetAsset("shark"));

            // After the release, assets loaded earlier are still returned as the same instances.
            YooAssetUtil.ReleaseAssetHandle();
            Assert.Same(config.Result, YooAssetUtil.GetAsset("fishconfig"));
            Assert.Same(shark, YooAssetUtil.GetAsset("shark"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BuiltInFilesAreFoundByNameAndByCrcWhenAsked()
        {
            // Only the getter runs; its value is discarded.
            _ = World.Server;
            GameQueryServices query = new GameQueryServices();
            try
            {
                // With CRC checks off, package and file name alone decide: bgm.rawfile is found in
                // SoundPackage whatever the CRC, while coin.rawfile, and bgm.rawfile under
                // DefaultPackage, are not.
                GameQueryServices.CompareFileCRC = false;
                Assert.True(query.Query("SoundPackage", "soundpackage_bgm.rawfile", "1"));
                Assert.False(query.Query("SoundPackage", "soundpackage_coin.rawfile", "1874084608"));
                Assert.False(query.Query("DefaultPackage", "soundpackage_bgm.rawfile", "516233387"));
                // With CRC checks on, bgm.rawfile is found only with its matching CRC.
                GameQueryServices.CompareFileCRC = true;
                Assert.True(query.Query("SoundPackage", "soundpackage_bgm.rawfile", "516233387"));
                Assert.False(query.Query("SoundPackage", "soundpackage_bgm.rawfile", "1"));
            }
            finally
            {
                // The flag is static, so it is reset to false for later tests.
                GameQueryServices.CompareFileCRC = false;
            }
        }
    }
}
