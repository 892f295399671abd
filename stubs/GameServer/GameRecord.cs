// Stand-in for the game server's record of newbie steps (/data/pcGameRecord.do, sent by
// BY_GameRecord): each request is printed and appended to records/pcGameRecord.txt under the
// server's data folder, one "userId recordId" line each.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class GameRecord
    {
        private static readonly object s_lock = new object();

        public static void Map(WebApplication app, Server server)
        {
            app.MapGet("/data/pcGameRecord.do", (string userId, string recordId) =>
            {
                string line = userId + " " + recordId;
                Console.WriteLine("pcGameRecord: user " + userId + " step " + recordId);
                lock (s_lock)
                {
                    string dir = Path.Combine(server.DataPath, "records");
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(Path.Combine(dir, "pcGameRecord.txt"), line + "\n");
                }
                return Results.Text("ok");
            });
        }
    }
}
