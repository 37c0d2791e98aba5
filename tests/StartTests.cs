/*
 * Checks how the app starts, end to end: the configuration loaded from embedded resources, and a
 * running TestHost serving the splash page, the index, content with language fallback, the debug
 * redirect, the stored Sentry choice and files handed over by a second instance. Each async test
 * starts its own TestHost in a fresh temporary folder and disposes it at the end, so no two tests
 * share a server, a settings file or a content folder. HTTP checks go through host.Http, and RPC
 * notifications are read through an RpcClient from host.ConnectAsync.
 */
using System.Net;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.Util;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Tests;

public class StartTests
{
    [Fact]
    public void AppConfigAndVersionsLoadFromTheEmbeddedResources()
    {
        // Built the same way TestHost builds it, so the values checked here are the ones the
        // server starts with.
        var provider = new DefaultVariantSelectorFileProvider(new DefaultEmbeddedResourceProvider());
        var appCfg = provider.LoadAppConfig();
        var env = new DefaultAppEnv(appCfg);

        Assert.Equal("en-US", appCfg.DefaultLanguage);
        Assert.Contains(appCfg.DefaultLanguage, appCfg.AvailableLanguages);
        // FileAssociations entries hold the extension without its dot, so one is prepended before
        // comparing with ProjectFiles.Extension.
        Assert.Equal(ProjectFiles.Extension, "." + appCfg.FileAssociations.First().Ext);
        Assert.Equal(appCfg.FullVersion, env.WebFullVersion);
        // ToString(3) gives major.minor.build, so the config's Version is expected to have exactly
        // those three parts.
        Assert.Equal(appCfg.Version, env.WebVersion.ToString(3));
        Assert.False(env.IsUwp);
        Assert.Equal(PlatformTypeEnum.Win10I, env.Platform);
        // Content versions are keyed by language, and the default language must have an entry.
        Assert.True(provider.LoadAppVersion().ContentStackVersion.ContainsKey(appCfg.DefaultLanguage));
    }

    [Fact]
    public async Task ServesSplashIndexAndContentWithLanguageFallback()
    {
        await using var host = await TestHost.StartAsync();
        Assert.Contains("Starting", await host.Http.GetStringAsync("/splash.html"));
        Assert.Contains("Web app stand-in", await host.Http.GetStringAsync("/"));

        // da-DK has no content of its own: the default language's is served, with the offline marks
        var en = Path.Combine(host.Paths.ContentPath, "en-US");
        // Only en-US gets files, and only u1/a1 has a folder on disk, so u2's activity a2 has
        // nothing behind it.
        Directory.CreateDirectory(Path.Combine(en, "u1", "activities", "a1"));
        File.WriteAllText(Path.Combine(en, "u1", "activities", "a1", "manifest.json"), "{}");
        File.WriteAllText(Path.Combine(en, "manifest.json"), new JObject
        {
            ["units"] = JArray.FromObject(new object[]
            {
                new { id = "u1", activities = new[] { new { id = "a1" } } },
                new { id = "u2", activities = new[] { new { id = "a2" } } },
                new { id = "u3", activities = Array.Empty<object>() },
            }),
        }.ToString());

        var manifest = JObject.Parse(await host.Http.GetStringAsync("/content/da-DK/manifest.json"));
        // Expected flags, traced: u1 has a1 on disk and gives false; u2's a2 has no folder and
        // gives true; u3 has no activities and is not marked, so it gives false.
        Assert.Equal(new[] { false, true, false }, manifest["units"]!.Select(u => u["unavailableOffline"]!.Value<bool>()));
        Assert.Equal("{}", await host.Http.GetStringAsync("/content/da-DK/u1/activities/a1/manifest.json"));
        // Fallback does not create files: a path missing from the default language still gives
        // 404.
        Assert.Equal(HttpStatusCode.NotFound, (await host.Http.GetAsync("/content/da-DK/u9/x.json")).StatusCode);
    }

    [Fact]
    public async Task DebugRedirectsToTheDebugUrl()
    {
        await using var host = await TestHost.StartAsync();
        // The 302 is visible here only because Http was built with AllowAutoRedirect turned off.
        var response = await host.Http.GetAsync("/debug");

        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        Assert.Equal(host.Get<IAppUrlService>().DebugUrl, response.Headers.Location!.ToString());
        // The boot URL carries the websocket address percent-encoded, with the port Kestrel picked
        // when the server started.
        Assert.Contains($"wsUrl=ws%3A%2F%2Flocalhost%3A{host.BaseUri.Port}", host.Get<IAppUrlService>().BootUrl);
        Assert.Contains("debugUrl=", host.Get<IAppUrlService>().BootUrl);
    }

    [Fact]
    public async Task SentryChoiceIsStoredForTheNextStart()
    {
        await using var host = await TestHost.StartAsync();
        var appCfg = host.Get<IAppConfig>();
        // A new folder has no state file yet, so Sentry starts off.
        Assert.False(SentryHelper.IsSentryEnabled(new AppData(new DefaultFileHelper(), host.Paths.UserDataStatePath), appCfg));

        var response = await host.Http.PostAsync("/v1/sentryEnabled", new StringContent("{\"enabled\":true}"));

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // A new AppData over the same state file acts as the next start, so the choice must be
        // read back from disk and not from memory.
        var nextStart = new AppData(new DefaultFileHelper(), host.Paths.UserDataStatePath);
        Assert.True(nextStart.GetBool("sentryEnabled"));
        Assert.True(SentryHelper.IsSentryEnabled(nextStart, appCfg));
    }

    [Fact]
    public async Task SecondStartHandsItsFilesToTheFirst()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();
        // The file is placed outside the projects folder, and p1 is the id that the open
        // notification is expected to report.
        var file = ProjectFiles.Create(Path.Combine(host.Root, "elsewhere"), "robot" + ProjectFiles.Extension, "p1");

        // It uses the running host's instance name, so this helper finds that name already taken
        // and is not the first instance.
        var second = new NamedMutexSingleInstanceHelper(host.InstanceName, host.Paths, new DefaultHttpHelper(), new DefaultFileHelper());
        Assert.False(second.IsFirstInstance);
        // Arguments that are not files, such as --flag, are expected to be left out, so only p1
        // arrives.
        await second.ActivateFirstInstanceAsync(new[] { "--flag", file });

        var opened = await web.NotificationAsync("/projects/opennotification");
        Assert.Equal(new[] { "p1" }, opened["params"]!["ids"]!.ToObject<string[]>());
    }
}
