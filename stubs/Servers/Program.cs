// The servers' stand-in: one ASP.NET Core program on 127.0.0.1 standing in for the app's own servers
// (registration API, scores API, auth service, service API, payment pages). Start:
//   dotnet run --project stubs/Servers -- --seed stubs/Servers/seed.json --urls http://127.0.0.1:5080 [--store path]
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace RALVONO.Servers;

/// <summary>A running stand-in. Tests start it in-process on a loopback port and read BaseUrl and Store.</summary>
public sealed class ServersStandIn : IDisposable
{
    private readonly WebApplication _app;

    /// <summary>The real bound address, e.g. http://127.0.0.1:40123 (no trailing slash).</summary>
    public string BaseUrl { get; }

    public Store Store { get; }

    private ServersStandIn(WebApplication app, Store store, string baseUrl)
    {
        _app = app;
        Store = store;
        BaseUrl = baseUrl;
    }

    public static ServersStandIn Start(string seedPath, string storePath = null, string url = "http://127.0.0.1:0")
    {
        var store = new Store(seedPath, storePath);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        builder.Logging.AddSimpleConsole().SetMinimumLevel(LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.PropertyNameCaseInsensitive = true;
            o.SerializerOptions.NumberHandling = Store.Json.NumberHandling;
        });
        var app = builder.Build();
        Endpoints.Map(app, store);
        app.StartAsync().GetAwaiter().GetResult();
        var bound = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        return new ServersStandIn(app, store, bound.TrimEnd('/'));
    }

    public void WaitForShutdown() => _app.WaitForShutdown();

    private bool _stopped;

    public void Stop()
    {
        if (_stopped) return;
        _stopped = true;
        _app.StopAsync().GetAwaiter().GetResult();
        _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }

    public void Dispose() => Stop();
}

public static class Program
{
    public static int Main(string[] args)
    {
        string Arg(string name, string fallback) =>
            Array.IndexOf(args, name) is var i and >= 0 && i + 1 < args.Length ? args[i + 1] : fallback;

        var seed = Arg("--seed", Path.Combine(AppContext.BaseDirectory, "seed.json"));
        if (!File.Exists(seed))
        {
            Console.Error.WriteLine($"Seed file not found: {seed}");
            return 1;
        }
        var server = ServersStandIn.Start(seed, Arg("--store", null), Arg("--urls", "http://127.0.0.1:5080"));
        Console.WriteLine($"Servers' stand-in listening on {server.BaseUrl} (Ctrl+C to stop)");
        server.WaitForShutdown();
        return 0;
    }
}
