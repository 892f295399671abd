// Stand-in for the game web server's event tracking (ApiUtil.SendEventTrack): prints each event
// it is told of on the server's console and answers an empty success.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    public static class EventTrack
    {
        public static void Map(WebApplication app, Server server)
        {
            app.MapGet("/data/eventTrack.do", (HttpRequest request) =>
            {
                Console.WriteLine("event track: " + request.QueryString.Value);
                return Results.Text("{\"code\":0}");
            });
        }
    }
}
