// Stands in for the insurance back end the apps call: ASP.NET Core minimal API, in memory, on 127.0.0.1 only.
// Started in-process by stubs/Host and by the tests: `var server = Server.Start();` then `server.BaseUrl`.
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace Backend;

public sealed partial class Server : IDisposable
{
    /// PascalCase out, any case in, numbers also read from strings (the apps send Newtonsoft JSON).
    public static readonly JsonSerializerOptions Json = Configure(new JsonSerializerOptions());

    readonly WebApplication _app;
    int _inFlight;

    /// e.g. http://127.0.0.1:41234 (no trailing slash)
    public string BaseUrl { get; }
    /// Reference data from seed.json, one copy per server; a test may change it directly.
    public Seed Seed { get; } = Seed.Load();
    /// What the server sends (SMS, e-mail), also printed on the console.
    public Outbox Outbox { get; } = new();
    /// The server's clock (OTP expiry, dates); a test may set one that runs ahead.
    public TimeProvider Clock { get; set; } = TimeProvider.System;
    /// True while a request is being served (the Host waits for it before taking the next command).
    public bool Busy => Volatile.Read(ref _inFlight) > 0;

    /// Starts the server on 127.0.0.1:port; port 0 takes a free one.
    public static Server Start(int port = 0) => new(port);

    Server(int port)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Error);
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        builder.Services.ConfigureHttpJsonOptions(o => Configure(o.SerializerOptions));
        builder.Services.AddSingleton(this).AddSignalR();
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (context.Request.Path.StartsWithSegments("/hubs")) { await next(context); return; }   // a hub connection stays open
            Interlocked.Increment(ref _inFlight);
            try { await next(context); }
            finally { Interlocked.Decrement(ref _inFlight); }
        });
        MapGeneral(_app);
        MapMedical(_app);
        MapIxtaDexPolicies(_app);
        MapAccounts(_app);
        MapQuotes(_app);
        MapIxtaDexProfile(_app);
        MapIxtaDexAccounts(_app);
        Task.Run(() => _app.StartAsync()).GetAwaiter().GetResult();   // off the caller's (UI) SynchronizationContext
        BaseUrl = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        AddCustomers();   // after BaseUrl: an issued travel policy holds its document's address
    }

    /// Stops the server and lets go of what it holds (its configuration's file watchers too: a test run starts many).
    public void Dispose() => Task.Run(async () => { await _app.StopAsync(); await _app.DisposeAsync(); }).GetAwaiter().GetResult();

    static JsonSerializerOptions Configure(JsonSerializerOptions o)
    {
        o.PropertyNamingPolicy = null;
        o.PropertyNameCaseInsensitive = true;
        o.NumberHandling = JsonNumberHandling.AllowReadingFromString;
        return o;
    }
}

/// The apps' ApiResponse<T>: Status 1 = ok, other values as each route tells.
public sealed record ApiResponse<T>(int Status, string StatusMessage, T Data);
