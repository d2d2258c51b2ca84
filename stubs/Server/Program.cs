// Stand-in for the SelvaRel web service (Constant.URL): serves each app's configuration from
// apps/{appId}.json and records push subscriptions. Bind it to loopback and reach it through
// http_proxy; it answers absolute request targets for the service's host.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace SelvaRel.Server
{
    public record Subscription(string AppId, string Platform, string Number, string Token, string DeviceId);

    public static class WebService
    {
        /// <summary>Paths of the configuration requests, in order.</summary>
        public static ConcurrentQueue<string> ConfigurationRequests { get; } = new ConcurrentQueue<string>();
        public static ConcurrentQueue<Subscription> Subscriptions { get; } = new ConcurrentQueue<Subscription>();

        public static void Main(string[] args) => Create(args).Run();

        public static WebApplication Create(string[] args, string appsFolder = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            appsFolder ??= Path.Combine(AppContext.BaseDirectory, "apps");
            string AppFile(string appId) => Path.Combine(appsFolder, Path.GetFileName(appId) + ".json");

            app.MapGet("/json/{appId}/{platform}/{resolution}/init/{version:int}", (HttpRequest request, string appId, string resolution, int version) =>
            {
                ConfigurationRequests.Enqueue(request.Path);
                if (!File.Exists(AppFile(appId)))
                    return Results.NotFound();

                // Images are served per screen resolution.
                var configuration = JsonNode.Parse(File.ReadAllText(AppFile(appId)).Replace("{resolution}", resolution)).AsObject();
                if ((int)configuration["version"] <= version)
                {
                    // Up to date: the same keys, with no content.
                    foreach (var key in configuration.Where(property => property.Value?.GetValueKind() != JsonValueKind.Number).Select(property => property.Key).ToList())
                        configuration[key] = null;
                    configuration["status"] = "ok";
                }
                else
                {
                    configuration["status"] = "update";
                }
                return Results.Text(configuration.ToJsonString(), "application/json");
            });

            app.MapGet("/push/device/subscribe/{appId}/{platform}/{number}", (string appId, string platform, string number, string token, string deviceId) =>
            {
                if (!File.Exists(AppFile(appId)))
                    return Results.NotFound(new { status = "error", error = "unknown app " + appId });
                Subscriptions.Enqueue(new Subscription(appId, platform, number, token, deviceId));
                Console.WriteLine($"Subscribed device {deviceId} of app {appId} ({platform}) with token {token}");
                return Results.Json(new { status = "ok", error = (string)null });
            });

            return app;
        }
    }
}
