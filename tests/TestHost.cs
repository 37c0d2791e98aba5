/*
 * Runs the app's web server in-process for tests, each host with its own temporary folder,
 * settings file and instance name. StartAsync builds the container in the constructor, prepares
 * content, wires the middleware in Configure, starts Kestrel on a free loopback port, and then
 * runs the app's post-start steps: projects, argv files, contact info for a second instance, and
 * the app URLs. Tests reach the server through Http, through Get<T>, or through an RpcClient from
 * ConnectAsync, which reads the websocket RPC channel and lets a test wait for a given response or
 * notification. TestPaths, TestUsbEnumerator, NoBluetoothRadio and NoBluetoothDeviceWatcher give
 * fixed answers in place of host-specific pieces.
 */
global using Xunit;
using System.Net;
using System.Net.WebSockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Channels;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.Content;
using Com.Lego.Flipper.Windows.Content.Providers;
using Com.Lego.Flipper.Windows.Hub;
using Com.Lego.Flipper.Windows.I18n;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Projects;
using Com.Lego.Flipper.Windows.ServiceConfiguration;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using Serilog;

namespace Com.Lego.Flipper.Windows.Tests;

// The web server composed as Program.CreateWebApplication and ConfigureWebApplication compose it, in a
// folder of its own, with only what cannot load on Linux swapped out: the main window (HeadlessWindow),
// the WinRT Bluetooth parts and the region lookup, and the WMI/registry USB enumerator.
public sealed class TestHost : IAsyncDisposable
{
    /// <summary>
    /// The temporary folder that holds every path in Paths; it is deleted on dispose unless
    /// StartAsync was given it.
    /// </summary>
    public string Root { get; }
    public TestPaths Paths { get; }
    public WebApplication App { get; }
    /// <summary>
    /// Set only after the app has started, because Kestrel chooses the port when it listens on port
    /// 0.
    /// </summary>
    public Uri BaseUri { get; private set; }
    /// <summary>
    /// Tests add devices to Usb.Devices, and this same instance is registered as the USB
    /// enumerator.
    /// </summary>
    public TestUsbEnumerator Usb { get; } = new();
    public IServiceProvider Services => App.Services;
    public HttpClient Http { get; }
    /// <summary>
    /// A new GUID for each host keeps the instance names of hosts running at once apart; a second
    /// helper built with this name sees this host as the first instance.
    /// </summary>
    public string InstanceName { get; } = "tests-" + Guid.NewGuid();
    private bool _keepRoot;

    /// <summary>
    /// Registers what the app's services depend on, then the Add*Service groups, then the platform
    /// replacements; swap runs after all of these, so a test's registration is the last one and is
    /// the one resolved for a single service.
    /// </summary>
    private TestHost(string root, Action<IServiceCollection> swap)
    {
        Root = root;
        Paths = new TestPaths(root);
        var variantFileProvider = new DefaultVariantSelectorFileProvider(new DefaultEmbeddedResourceProvider());
        var appCfg = variantFileProvider.LoadAppConfig();
        var appEnv = new DefaultAppEnv(appCfg);
        var fileHelper = new DefaultFileHelper();
        var appData = new AppData(fileHelper, Paths.UserDataStatePath);
        var singleInstanceHelper = new NamedMutexSingleInstanceHelper(InstanceName, Paths, new DefaultHttpHelper(), fileHelper);
        // TaskHelper holds its monitoring in a static property, so it is set here before any
        // service can run a task.
        TaskHelper.AppMonitoring = new NoAppMonitoring();

        var builder = WebApplication.CreateBuilder();
        var services = builder.Services;
        services.AddSingleton<IAppConfig>(appCfg);
        services.AddSingleton<IAppEnv>(appEnv);
        services.AddSingleton<IPathHelper>(Paths);
        services.AddSingleton<IFileHelper>(fileHelper);
        services.AddSingleton<ISingleInstanceHelper>(singleInstanceHelper);
        services.AddSingleton<IVariantSelectorFileProvider>(variantFileProvider);
        services.AddSingleton<IAppData>(appData);
        services.AddSingleton<IAppMonitoring>(new NoAppMonitoring());
        services.AddOptions();
        services.AddCors(options => options.AddPolicy("open", b => b.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader()));
        // Endpoint routing is off so that Configure can call UseMvc, and controllers are found
        // through LoadableTypesPart instead of the default assembly scan.
        services.AddMvc(options => options.EnableEndpointRouting = false)
            .ConfigureApplicationPartManager(parts => parts.ApplicationParts.Add(new LoadableTypesPart(typeof(Program).Assembly)));
        services
            .AddSingleton<IObserverableHelperFactory, ErrorLoggingObserverableHelperFactory>()
            .AddSingleton<IJsonHelper, DefaultJsonHelper>()
            .AddSingleton<IHttpHelper, DefaultHttpHelper>()
            .AddSingleton<IPrepackedContentProvider, EmbeddedResourcesPrepackedContentProvider>()
            .AddSingleton<IEmbeddedResourceProvider, DefaultEmbeddedResourceProvider>()
            .AddSingleton<ITextService, EmbeddedJsonTextService>()
            .AddClientRpcApi(false)
            .AddConfigurationService()
            .AddHubService()
            .AddProjectService()
            .AddContentService()
            .AddFileService()
            .AddUIService();

        services.AddSingleton<IMainWindow, HeadlessWindow>();
        // The install language is fixed at en-US, so settings do not depend on the machine running
        // the tests.
        services.AddSingleton(Options.Create(new DefaultSettingsService.Options
        {
            AppId = appCfg.AppId,
            FallbackLanguage = appCfg.DefaultLanguage,
            AvailableLanguages = appCfg.AvailableLanguages,
            WindowsInstallLanguage = "en-US",
        }));
        // Registered as a factory, so the reflection-built service is created the first time it is
        // requested, after the container is built.
        services.AddSingleton<IConfigurationService>(RegionlessConfigurationService);
        // RemoveAll drops every scanner registered above, and only the USB and Bluetooth scanners
        // are added back, both fed by the test enumerators registered below.
        services.RemoveAll<IHubBusScanner>();
        services.AddSingleton<IHubBusScanner, HubUsbScanner>();
        services.AddSingleton<IHubBusScanner, HubBluetoothScanner>();
        services.AddSingleton<IUsbDeviceEnumerator>(Usb);
        services.AddSingleton<IHostHardwareEnumerator, NoBluetoothRadio>();
        services.AddSingleton<IBluetoothDeviceWatcher, NoBluetoothDeviceWatcher>();
        swap?.Invoke(services);

        builder.Host.UseSerilog();
        // Port 0 lets the OS choose a free loopback port, so hosts running in parallel do not
        // clash.
        builder.WebHost.ConfigureKestrel(opts => opts.Listen(IPAddress.Loopback, 0));
        App = builder.Build();
        // Redirects are not followed, so tests see 3xx responses and their Location headers
        // themselves.
        Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
    }

    // DefaultConfigurationService reads the region from WinRT as it is built: here it gets the rest of
    // its fields from the container and a fixed region.
    private static IConfigurationService RegionlessConfigurationService(IServiceProvider sp)
    {
        // GetUninitializedObject runs no constructor, so each private field the service uses is
        // set by name here; if a field were renamed, GetField would return null and the call would
        // throw.
        var type = typeof(DefaultConfigurationService);
        var service = RuntimeHelpers.GetUninitializedObject(type);
        void Set(string field, object value) => type.GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.SetValue(service, value);
        Set("_logger", sp.GetRequiredService<ILogger<DefaultConfigurationService>>());
        Set("_opts", sp.GetRequiredService<IOptions<DefaultConfigurationService.Options>>().Value);
        Set("_settingsService", sp.GetRequiredService<ISettingsService>());
        Set("_jsonHelper", sp.GetRequiredService<IJsonHelper>());
        Set("_appEnv", sp.GetRequiredService<IAppEnv>());
        Set("_region", "DK");
        return (IConfigurationService)service;
    }

    // As Program.Bootstrap: content first, then the web application, then projects and argv
    // A new folder each time, unless root names the folder of an earlier run
    public static async Task<TestHost> StartAsync(string[] argv = null, Action<IServiceCollection> swap = null, Action<string> beforeStart = null, string root = null)
    {
        // A root given by the caller is kept on dispose, so a later StartAsync can reuse it and
        // see the state that the earlier run left.
        var keep = root != null;
        root ??= Path.Combine(Path.GetTempPath(), "flipper-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        // beforeStart can put files in the folder before any service reads it.
        beforeStart?.Invoke(root);
        var host = new TestHost(root, swap) { _keepRoot = keep };
        var contentService = host.Services.GetRequiredService<IContentService>();
        // Content is prepared before Configure and before the server starts, so the first request
        // already finds it.
        contentService.Initialize();
        await contentService.DeleteLegacyContent();
        host.Configure();
        await host.App.StartAsync();
        // Urls is read after StartAsync, when it holds the bound address with the real port.
        host.BaseUri = new Uri(host.App.Urls.First());
        host.Http.BaseAddress = host.BaseUri;
        host.Services.GetRequiredService<IProjectService>().Initialize();
        host.Services.GetRequiredService<IFileDropHandler>().OpenFilesFromArgv(argv ?? Array.Empty<string>());
        // Published only once the server is listening, so a second instance that reads the contact
        // info can reach it straight away.
        host.Services.GetRequiredService<ISingleInstanceHelper>().PublishContactInfo(host.BaseUri.ToString());
        var appCfg = host.Services.GetRequiredService<IAppConfig>();
        // The splash page is addressed through localhost with the bound port, so the boot and
        // debug URLs carry that port.
        host.Services.GetRequiredService<IAppUrlService>().Initialise(new UriBuilder("http://localhost/splash.html") { Port = host.BaseUri.Port }.ToString(),
            appCfg.AppId, appCfg.DefaultLanguage, host.BaseUri.Port, SentryEnabled.The0, appCfg.FullVersion);
        return host;
    }

    private void Configure()
    {
        var app = App;
        var appCfg = app.Services.GetService<IAppConfig>();
        // Middleware runs in the order added, so MVC routes and the websocket RPC handler are
        // tried before the static file providers added below.
        app.UseMvc().UseWebSockets().UseClientRpcApi().UseHubService().UseConfigurationService();

        // UseUIService without its WPF part (MainWindow's devtools and closing)
        var settings = app.Services.GetRequiredService<ISettingsService>();
        // UISettingsObserver is a non-public nested type of UIServiceConfiguration, so it is found
        // by reflection and resolved from the container; calling SettingsChanged once applies the
        // current settings at start.
        var observer = (ISettingsObserver)app.Services.GetRequiredService(typeof(UIServiceConfiguration).GetNestedType("UISettingsObserver", System.Reflection.BindingFlags.NonPublic)!);
        settings.AddObserver(observer);
        observer.SettingsChanged();

        app.UseCors("open");
        var prepackedContentProvider = (IWebContentProvider)app.Services.GetService<IPrepackedContentProvider>();
        // CompositeFileProvider asks each provider in turn and the first that has the path
        // answers: downloaded content under ContentPath with default-language fallback first, then
        // the packed variant's web folder, then the variant root. For example, /splash.html is
        // tried as variant/web/splash.html and then as variant/splash.html.
        var fileProvider = new CompositeFileProvider(
            new FlipperContentWebContentProvider(Options.Create(new FlipperContentWebContentProvider.Options { DefaultLanguage = appCfg.DefaultLanguage }),
                new PhysicalFileProvider(Paths.ContentPath)),
            new RewritePathWebContentProvider(prepackedContentProvider, p => $"variant/web{p}"),
            new RewritePathWebContentProvider(prepackedContentProvider, p => $"variant{p}"));
        // UseDefaultFiles only rewrites a folder request such as / to its default document, so it
        // must come before UseStaticFiles, which then serves that document from the same provider.
        app.UseDefaultFiles(new DefaultFilesOptions { FileProvider = fileProvider });
        app.UseStaticFiles(new StaticFileOptions { FileProvider = fileProvider, ContentTypeProvider = new CustomContentTypeProvider() });
    }

    public T Get<T>() => Services.GetRequiredService<T>();

    public async Task<RpcClient> ConnectAsync()
    {
        var socket = new ClientWebSocket();
        // The socket is connected before RpcClient starts its receive loop, so no message is read
        // from a closed socket.
        await socket.ConnectAsync(new Uri($"ws://127.0.0.1:{BaseUri.Port}/"), CancellationToken.None);
        return new RpcClient(socket);
    }

    public async ValueTask DisposeAsync()
    {
        // The server is stopped and disposed before the folder is deleted, so no service still
        // holds files in it; errors from the delete are ignored.
        Http.Dispose();
        await App.StopAsync();
        await App.DisposeAsync();
        if (!_keepRoot)
        {
            try { Directory.Delete(Root, true); } catch { }
        }
    }
}

// MVC finds the app's controllers by listing its types, which fails here on the WPF windows: this part
// lists the types that load
public class LoadableTypesPart : ApplicationPart, IApplicationPartTypeProvider
{
    public LoadableTypesPart(System.Reflection.Assembly assembly)
    {
        Name = assembly.GetName().Name;
        try
        {
            // DefinedTypes throws ReflectionTypeLoadException when any type in the assembly fails
            // to load.
            Types = assembly.DefinedTypes.ToList();
        }
        catch (System.Reflection.ReflectionTypeLoadException e)
        {
            // e.Types holds null for each type that failed to load; those are dropped and the rest
            // are kept.
            Types = e.Types.Where(t => t != null).Select(t => t.GetTypeInfo()).ToList();
        }
    }

    public override string Name { get; }
    public IEnumerable<System.Reflection.TypeInfo> Types { get; }
}

public class TestPaths : IPathHelper
{
    public TestPaths(string root)
    {
        ProjectPath = Path.Combine(root, "projects");
        ContentPath = Path.Combine(root, "content");
        UserDataPath = Path.Combine(root, "userdata");
        UserDataStatePath = Path.Combine(UserDataPath, "state.json");
        LegacyPublicPath = Path.Combine(root, "legacy-public");
        LegacyDocumentsPath = Path.Combine(root, "legacy-documents");
        // Only UserDataPath is created here, because AppData keeps state.json inside it.
        Directory.CreateDirectory(UserDataPath);
    }

    public string ProjectPath { get; }
    public string ContentPath { get; }
    public string UserDataPath { get; }
    public string UserDataStatePath { get; }
    public string LegacyPublicPath { get; }
    public string LegacyDocumentsPath { get; }
}

// A websocket client of the RPC channel, as the web app talks to it
public sealed class RpcClient : IAsyncDisposable
{
    private readonly ClientWebSocket _socket;
    /// <summary>
    /// Unbounded, so the receive loop never waits on a test that has not started reading yet.
    /// </summary>
    private readonly Channel<JObject> _incoming = Channel.CreateUnbounded<JObject>();
    /// <summary>
    /// Messages read while waiting for something else, kept so that a later NextAsync call can
    /// claim them.
    /// </summary>
    private readonly List<JObject> _unclaimed = new();
    private int _nextId;

    public RpcClient(ClientWebSocket socket)
    {
        _socket = socket;
        _ = Task.Run(ReceiveLoop);
    }

    private async Task ReceiveLoop()
    {
        // Each message is put together in this one buffer, so a single message must fit in 1 MiB.
        var buffer = new byte[1 << 20];
        try
        {
            while (_socket.State == WebSocketState.Open)
            {
                int len = 0;
                WebSocketReceiveResult result;
                do
                {
                    // Each read writes at offset len, so a message split across several frames
                    // ends up in one continuous span of the buffer.
                    result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer, len, buffer.Length - len), CancellationToken.None);
                    len += result.Count;
                } while (!result.EndOfMessage && result.MessageType != WebSocketMessageType.Close);
                // A close frame ends the loop; completing the channel then makes any pending or
                // later read throw ChannelClosedException.
                if (result.MessageType == WebSocketMessageType.Close) break;
                await _incoming.Writer.WriteAsync(JObject.Parse(Encoding.UTF8.GetString(buffer, 0, len)));
            }
        }
        catch (WebSocketException)
        {
        }
        // The channel is completed whether the loop ended on a close frame or on a socket error.
        _incoming.Writer.TryComplete();
    }

    public Task SendRawAsync(string json) =>
        _socket.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, CancellationToken.None);

    // Sends a request as the web app does ({"values", "version"}) and returns its response or error
    public async Task<JObject> RequestAsync(string method, object values = null)
    {
        // Ids start at 1 and increase for each request on this client, so a response can be
        // matched to its request.
        var id = ++_nextId;
        var request = new JObject
        {
            ["jsonrpc"] = "2.0",
            ["id"] = id,
            ["method"] = method,
            ["params"] = new JObject { ["values"] = values == null ? new JObject() : JToken.FromObject(values), ["version"] = "1" },
        };
        await SendRawAsync(request.ToString());
        // A response carries this id and no method; notifications have a method and are left for
        // other waits.
        return await NextAsync(m => m["method"] == null && m["id"]?.Value<int>() == id);
    }

    /// <summary>
    /// Matches on method name alone, so it returns the oldest unclaimed notification with that
    /// name, or else the next one to arrive.
    /// </summary>
    public Task<JObject> NotificationAsync(string method) => NextAsync(m => m["method"]?.Value<string>() == method);

    public async Task<JObject> NextAsync(Func<JObject, bool> match, int timeoutMs = 10000)
    {
        // Messages skipped by earlier waits are checked first, oldest first, so none is lost
        // between calls.
        var found = _unclaimed.FirstOrDefault(match);
        // The timeout covers the whole wait; when it expires, ReadAsync throws
        // OperationCanceledException.
        using var cts = new CancellationTokenSource(timeoutMs);
        while (found == null)
        {
            var message = await _incoming.Reader.ReadAsync(cts.Token);
            if (match(message)) return message;
            // A message that does not match is kept for later calls and not dropped.
            _unclaimed.Add(message);
        }
        _unclaimed.Remove(found);
        return found;
    }

    // Whether a matching message arrives within the wait
    public async Task<bool> ReceivesAsync(Func<JObject, bool> match, int waitMs)
    {
        try
        {
            // Only a timeout turns into false; a closed channel still throws
            // ChannelClosedException.
            await NextAsync(match, waitMs);
            return true;
        }
        catch (OperationCanceledException)
        {
            return false;
        }
    }

    public async ValueTask DisposeAsync()
    {
        try
        {
            // Only the output side is closed; on a socket that is already aborted this throws
            // WebSocketException, which is ignored.
            await _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }
        catch (WebSocketException)
        {
        }
        _socket.Dispose();
    }
}

public class TestUsbEnumerator : IUsbDeviceEnumerator
{
    public List<IUsbDeviceInfo> Devices { get; } = new();
    /// <summary>
    /// Returns a copy, so a test can change Devices while a scan is still going through the list.
    /// </summary>
    public IEnumerable<IUsbDeviceInfo> GetSerialDevices() => Devices.ToList();
}

public class NoBluetoothRadio : IHostHardwareEnumerator
{
    public bool HasEnabledBtRadio() => false;
    public bool HasEnabledBleRadio() => false;
    /// <summary>
    /// A new observer is told straight away that the radio is off.
    /// </summary>
    public void AddObserver(IHostHardwareObserver observer) => observer.OnBluetoothRadioStateChanged(false);
    public void RemoveObserver(IHostHardwareObserver observer) { }
}

public class NoBluetoothDeviceWatcher : IBluetoothDeviceWatcher
{
    public void Start() { }
    public void AddObserver(IBluetoothDeviceObserver observer) { }
    public void RemoveObserver(IBluetoothDeviceObserver observer) { }
}
