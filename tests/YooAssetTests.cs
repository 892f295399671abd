// The YooAsset patch flow (issue 4): the installer's download of both packages, the retry on a
// failed file, loading downloaded assets with YooAssetUtil, the built-in file query.
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Happy_BuYu;
using UniFramework.Event;
using UnityEngine;
using Xunit;
using YooAsset;
using Object = UnityEngine.Object;

namespace Tests
{
    public class YooAssetTests
    {
        private static string CacheRoot { get { return Global.GetReourceRoot() + "/Catchfish_Data/yoo"; } }

        /// <summary>A fresh start: no event listeners or packages of an earlier run, optionally an empty cache.</summary>
        private static void Fresh(bool clearCache)
        {
            _ = World.Server;
            UniEvent.Destroy();
            YooAssets.Destroy();
            if (clearCache && Directory.Exists(CacheRoot)) Directory.Delete(CacheRoot, true);
            World.Load("InstallerScene");
        }

        private static List<string> Download(bool expectOver = true)
        {
            List<string> tips = new List<string>();
            bool over = false;
            YooAssetInit.Instance.StartDownload((p, t) => tips.Add(t), () => over = true);
            if (expectOver) World.RunUntil(() => over, "the download's end");
            return tips;
        }

        [Fact]
        public void InstallerDownloadsWhatTheCacheLacks()
        {
            Fresh(true);
            List<string> tips = Download();
            Assert.Contains("资源下载中:  5/5 0.0MB/0.0MB", tips);
            Assert.Empty(Engine.Exceptions);
            Assert.True(File.Exists(CacheRoot + "/DefaultPackage/CacheFiles/defaultpackage_shark.bundle"));
            Assert.True(File.Exists(CacheRoot + "/SoundPackage/CacheFiles/soundpackage_coin.rawfile"));
            Assert.False(File.Exists(CacheRoot + "/SoundPackage/CacheFiles/soundpackage_bgm.rawfile"));

            Fresh(false);
            tips = Download();
            Assert.DoesNotContain(tips, t => t.StartsWith("资源下载中"));
        }
    
        [Fact]
        public void FailedStepIsRetriedOnceThenTheAlertShows()
        {
            string file = Path.Combine(World.Server.DataPath, "yoo", "defaultpackage_fishconfig.bundle");
            string version = Path.Combine(World.Server.DataPath, "yoo", "PackageManifest_DefaultPackage.version");
            byte[] fileBytes = File.ReadAllBytes(file);
            byte[] versionBytes = File.ReadAllBytes(version);
            try
            {
                File.Delete(file);
                Fresh(true);
                int failures = 0;
                UniEvent.AddListener(typeof(PatchEventDefine.WebFileDownloadFailed), m => failures++);
                Download(false);
                World.RunUntil(() => World.Find("UI_Root/AlertPanel").activeSelf, "the alert");
                Assert.Equal(2, failures);
                Assert.Contains("资源文件defaultpackage_fishconfig.bundle下载失败", World.Find("UI_Root/AlertPanel/txt").GetComponent<UILabel>().text);
                World.Do("click UI_Root/AlertPanel/btn");
                Assert.True(Engine.QuitRequested);

                File.WriteAllBytes(file, fileBytes);
                File.Delete(version);
                Fresh(true);
                failures = 0;
                UniEvent.AddListener(typeof(PatchEventDefine.PackageVersionUpdateFailed), m => failures++);
                Download(false);
                World.RunUntil(() => World.Find("UI_Root/AlertPanel").activeSelf, "the alert");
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
            Fresh(true);
            Download();
            Object shark = YooAssetUtil.GetAsset("Assets/GameRes/Fish/shark.prefab");
            Assert.StartsWith("shark: ", ((TextAsset)shark).text);
            Assert.StartsWith("shark_big: ", ((TextAsset)YooAssetUtil.GetAsset("Fish/shark.prefab", "_big")).text);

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
            Task<Object> config = YooAssetUtil.GetAssetAsync("Config/fishconfig.json").AsTask();
            World.RunUntil(() => config.IsCompleted, "the asynchronous load");
            Assert.StartsWith("fish_config: ", ((TextAsset)config.Result).text);
            Assert.Same(shark, YooAssetUtil.GetAsset("shark"));

            YooAssetUtil.ReleaseAssetHandle();
            Assert.Same(config.Result, YooAssetUtil.GetAsset("fishconfig"));
            Assert.Same(shark, YooAssetUtil.GetAsset("shark"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BuiltInFilesAreFoundByNameAndByCrcWhenAsked()
        {
            _ = World.Server;
            GameQueryServices query = new GameQueryServices();
            try
            {
                GameQueryServices.CompareFileCRC = false;
                Assert.True(query.Query("SoundPackage", "soundpackage_bgm.rawfile", "1"));
                Assert.False(query.Query("SoundPackage", "soundpackage_coin.rawfile", "1874084608"));
                Assert.False(query.Query("DefaultPackage", "soundpackage_bgm.rawfile", "516233387"));
                GameQueryServices.CompareFileCRC = true;
                Assert.True(query.Query("SoundPackage", "soundpackage_bgm.rawfile", "516233387"));
                Assert.False(query.Query("SoundPackage", "soundpackage_bgm.rawfile", "1"));
            }
            finally
            {
                GameQueryServices.CompareFileCRC = false;
            }
        }
    }
}
