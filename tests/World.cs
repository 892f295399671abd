// The test world: one game server stand-in on a free loopback port, the settings pointed at it,
// and the player run in this process. Tests share the engine, so they run one at a time.
using System;
using System.IO;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class World
    {
        private static GameServer.Server s_server;

        public static readonly PlayerHost Player = new PlayerHost();

        /// <summary>A folder of its own for this test run.</summary>
        public static readonly string Temp = Path.Combine(Path.GetTempPath(), "buyu-tests-" + Environment.ProcessId);

        /// <summary>The server, started once; the settings the game reads point at it.</summary>
        public static GameServer.Server Server
        {
            get
            {
                if (s_server != null) return s_server;
                s_server = GameServer.Server.Start(new string[0], "http://127.0.0.1:0", CopyOf(Path.Combine(AppContext.BaseDirectory, "data"), "server-data"));
                string resources = CopyOf(Path.Combine(AppContext.BaseDirectory, "Resources"), "Resources");
                string config = Path.Combine(resources, "CenterConfig.txt");
                File.WriteAllText(config, File.ReadAllText(config).Replace("http://127.0.0.1:5180", s_server.Url));
                Resources.RootPath = resources;
                PlayerPrefs.FilePath = Path.Combine(Temp, "PlayerPrefs.txt");
                return s_server;
            }
        }

        private static string CopyOf(string from, string name)
        {
            string to = Path.Combine(Temp, name);
            if (Directory.Exists(to)) Directory.Delete(to, true);
            Directory.CreateDirectory(to);
            if (!Directory.Exists(from)) return to;
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return to;
        }

        /// <summary>A fresh player on the scene, with the server running.</summary>
        public static void Load(string scene)
        {
            _ = Server;
            Player.Start(scene);
        }

        /// <summary>Runs frames of dt game seconds until seconds of game time have passed.</summary>
        public static void Run(float seconds, float dt = 0.05f)
        {
            for (float t = 0; t < seconds; t += dt)
            {
                Player.Frame(dt);
                Thread.Sleep(1);
            }
        }

        /// <summary>Runs frames until the condition holds; fails after timeout seconds of real time.</summary>
        public static void RunUntil(Func<bool> condition, string what, double timeout = 15)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(timeout);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what);
                Player.Frame(0.02f);
                Thread.Sleep(2);
            }
        }

        /// <summary>Applies a player command; a command the player refuses fails the test.</summary>
        public static void Do(string command)
        {
            string output = Player.Execute(command);
            Assert.False(output.StartsWith("player:"), output);
        }

        public static GameObject Find(string path) { return Player.Find(path, false); }

        public static void Click(string path) { Do("click " + path); }

        public static void Type(string path, string text) { Do("type " + path + " " + text); }

        public static bool On(Component c) { return c.gameObject.activeSelf; }

        /// <summary>Waits for an alert (a reply may come later), returns its text and closes it with its confirm button.</summary>
        public static string TakeAlert()
        {
            Happy_BuYu.Common.BY_AlertPanel alert = Happy_BuYu.Common.BY_AlertPanel.GetInstance();
            RunUntil(() => On(alert), "an alert");
            Run(0.2f);
            string text = alert.messageContent.text;
            Click("BY_AlertPanel/alert_confirm_btn");
            Assert.False(On(alert));
            return text;
        }
    }

    /// <summary>Everything written to the console (game and server) while it lives.</summary>
    public sealed class ConsoleLog : IDisposable
    {
        private readonly TextWriter m_old = Console.Out;
        private readonly StringWriter m_text = new StringWriter();
        private readonly TextWriter m_sync;

        public ConsoleLog()
        {
            m_sync = TextWriter.Synchronized(m_text);
            Console.SetOut(m_sync);
        }

        public string Text { get { lock (m_sync) return m_text.ToString(); } }

        public int Count(string s)
        {
            string text = Text;
            int n = 0;
            for (int i = text.IndexOf(s); i >= 0; i = text.IndexOf(s, i + 1)) n++;
            return n;
        }

        public void Dispose() { Console.SetOut(m_old); }
    }
}
