// Stand-in for the DORVAREN app's server, media host and chat hub: builds the web app (tests start it in-process).
using System.Text.RegularExpressions;

namespace DorvarenServer;

public static class DorvarenServerHost
{
    /// <summary>
    /// The server listening on url (e.g. "http://127.0.0.1:0" for a free port), keeping its data (data.json and the
    /// pictures under Content/img/) in dataFolder. Start it with StartAsync, read the bound address with Address,
    /// stop it with StopAsync/DisposeAsync. app.Services.GetRequiredService&lt;ChatHub&gt;() is its hub.
    /// </summary>
    public static WebApplication Build(string url, string dataFolder)
    {
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = ["--hostBuilder:reloadConfigOnChange=false"] });
        builder.WebHost.UseUrls(url);
        builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = 256L << 20); // ads carry their photos as base64
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton(sp => new ChatHub(sp.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping));
        var app = builder.Build();
        var store = new Store(dataFolder);
        var hub = app.Services.GetRequiredService<ChatHub>();

        // The app joins its address and the call with "/", so "//GetAds" must reach "/GetAds".
        app.Use((ctx, next) =>
        {
            var path = ctx.Request.Path.Value;
            if (path != null && path.Contains("//")) ctx.Request.Path = Regex.Replace(path, "/{2,}", "/");
            return next(ctx);
        });
        app.UseRouting();
        Api.Map(app, store);
        app.Map("/signalr/{**action}", (Func<HttpContext, Task<IResult>>)hub.Handle);
        return app;
    }

    /// <summary>The address the started server listens on (the real port when it was started on port 0).</summary>
    public static string Address(WebApplication app) => app.Urls.First();
}
