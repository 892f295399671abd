// Stand-in for the YooAsset resource host: serves the files of data/yoo by name (the packages'
// version files, manifests and files); a file that is not there is a 404.
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class YooAssetHost
    {
        public static void Map(WebApplication app, Server server)
        {
            app.MapGet("/yoo/{fileName}", (string fileName) =>
            {
                string path = Path.Combine(server.DataPath, "yoo", Path.GetFileName(fileName));
                return File.Exists(path) ? Results.File(path, "application/octet-stream") : Results.NotFound();
            });
        }
    }
}
