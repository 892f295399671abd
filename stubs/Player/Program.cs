// The player's start: loads InstallerScene (or the scene named as the argument), runs frames in
// real time and applies the commands typed on standard input, one a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false);
            PlayerHost player = new PlayerHost();
            player.Start(args.Length > 0 ? args[0] : "InstallerScene");

            BlockingCollection<string> commands = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.Add("quit");
            }) { IsBackground = true };
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            while (!Engine.QuitRequested)
            {
                // A frame first, so the scene has started before the first command.
                double now = clock.Elapsed.TotalSeconds;
                player.Frame((float)(now - last));
                last = now;
                while (player.WaitLeft <= 0 && !Engine.QuitRequested && commands.TryTake(out string command))
                {
                    string output = player.Execute(command);
                    if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
                }
                Thread.Sleep(Math.Max(0, 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
            }
            Engine.Reset();
            return 0;
        }
    }
}
