// The YooAsset patch flow (issue 4): the installer's download of both packages, the retry on a
// failed file, loading downloaded assets with YooAssetUtil, the built-in file query.
using System.Collections.Generic;
using System.IO;
using Happy_BuYu;
using UniFramework.Event;
using UnityEngine;
using Xunit;
using YooAsset;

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
    }
}
