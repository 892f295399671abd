// Stand-in for the game's web server and resource host: serves what the client's requests need,
// from the files under data/. Start: dotnet run --project stubs/GameServer (port in appsettings.json).
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace GameServer
{
    public class Server
    {
        public WebApplication App { get; private set; }

        /// <summary>The address the server listens on, e.g. http://127.0.0.1:5180.</summary>
        public string Url { get; private set; }

        /// <summary>Folder of the server's data (version replies, modules, packages, accounts).</summary>
        public string DataPath { get; private set; }

        /// <summary>The account store on the data (accounts, SMS and picture codes, tokens).</summary>
        public AccountStore Accounts { get => field ??= new AccountStore(DataPath); }

        public static int Main(string[] args)
        {
            Server server = Start(args, null);
            Console.WriteLine("game server on " + server.Url + ", data in " + server.DataPath);
            server.App.WaitForShutdown();
            return 0;
        }

        /// <summary>Starts the server; url null takes the address of appsettings.json.</summary>
        public static Server Start(string[] args, string url, string dataPath = null)
        {
            Server server = new Server { DataPath = dataPath ?? Path.Combine(AppContext.BaseDirectory, "data") };
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            if (url != null) builder.WebHost.UseUrls(url);
            WebApplication app = builder.Build();
            server.App = app;
            server.Map(app);
            app.StartAsync().GetAwaiter().GetResult();
            server.Url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return server;
        }

        public void Stop() { App.StopAsync().GetAwaiter().GetResult(); }

        private void Map(WebApplication app)
        {
            GameRecord.Map(app, this);
            MessageEndpoint.Map(app, this);
            ResourceHost.Map(app, this);
            EventTrack.Map(app, this);
            LoginPages.Map(app, this);
            SafetyPages.Map(app, this);
        }
    }
}
