// Stand-in for the game's resource host: the installer's version reply, the module CRC lists and
// files, the pre-download reply and zips, the new installer, the game program, and the YooAsset
// packages' files (data/yoo: version files, manifests, files). Everything is read from data/
// on each request (tests change it); files are served with Content-Length, HEAD and Range.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class ResourceHost
    {
        private static readonly string[] GetHead = { "GET", "HEAD" };

        public static void Map(WebApplication app, Server server)
        {
            // 版本信息（FilesUseable）与预下载信息（PreDownloadManger）
            app.MapGet("/version/getVersion.do", () => Json(server, "version.json"));
            app.MapGet("/version/getProDownloadVersion.do", () => Json(server, "res/predownload.json"));

            // 模块 CRC 列表与文件（DownloadMgr）、预下载压缩包、新安装器与游戏程序（LoadFile）
            app.MapMethods("/update/package/{**path}", GetHead, (string path) => FileOf(server, "res/package", path));
            app.MapMethods("/download/prozip/{name}", GetHead, (string name) => FileOf(server, "res/prozip", name));
            app.MapMethods("/installer/{name}", GetHead, (string name) => FileOf(server, "res/installer", name));
            app.MapMethods("/game/{name}", GetHead, (string name) => FileOf(server, "res/game", name));
            app.MapMethods("/yoo/{name}", GetHead, (string name) => FileOf(server, "yoo", name));
        }

        private static IResult Json(Server server, string name)
        {
            string path = Path.Combine(server.DataPath, name);
            return File.Exists(path) ? Results.Text(File.ReadAllText(path), "application/json") : Results.NotFound();
        }

        /// <summary>A file under the folder, never outside it; 404 when there is none.</summary>
        private static IResult FileOf(Server server, string folder, string relative)
        {
            string root = Path.GetFullPath(Path.Combine(server.DataPath, folder)) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(root, relative));
            if (!path.StartsWith(root) || !File.Exists(path)) return Results.NotFound();
            return Results.File(path, "application/octet-stream", enableRangeProcessing: true);
        }
    }
}
