/*
 * Starts a desktop app that shows a local web UI inside an embedded Chromium browser, with an
 * in-process ASP.NET Core server on the loopback address supplying its pages and APIs. Main calls
 * Bootstrap, which either hands control to the Chromium child-process entry point or builds the
 * config, logging, monitoring and single-instance check. Only the first instance goes on to create
 * the web host and main window. The server is configured and started on a background task while
 * the WPF message loop runs on the STA thread. That task first points the window at a splash page
 * and then at the boot URL. Any startup exception ends in a standalone error window.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using CefSharp;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Serilog;
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.ServiceConfiguration;
using Com.Lego.Flipper.Windows.Content;
using Com.Lego.Flipper.Windows.Content.Providers;
using Com.Lego.Flipper.Windows.Projects;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Util;
using Com.Lego.Flipper.Windows.I18n;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Builder.Extensions;
using System.Net;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows
{
    public static class Program
    {
        /// <summary>
        /// WPF windows need a single-threaded apartment, so the entry thread is marked STA.
        /// </summary>
        [STAThread]
        public static void Main(string[] argv)
        {
            try
            {
                Bootstrap(argv);
            }
            catch (Exception e)
            {
                // The error window is shown before logging because Log.Logger may not be
                // configured yet if Bootstrap failed early.
                ShowErrorWindow(e.Message, e.StackTrace);
                Log.Logger?.Error(e, "Failed to start");
            }
        }

        private static void ShowErrorWindow(string message, string details)
        {
            // Any failure to load the config, including the one that may have caused the crash,
            // yields null, so the error window can still open with fallback colours and title.
            IAppConfig TryLoadAppConfig()
            {
                try
                {
                    var variantFileProvider = new DefaultVariantSelectorFileProvider(new DefaultEmbeddedResourceProvider());
                    return variantFileProvider.LoadAppConfig();
                }
                catch
                {
                    return null;
                }
            }
            
            var appCfg = TryLoadAppConfig();
            var bgColor = ParseColor(appCfg?.AppWindowBackground);
            // The text colour is the RGB inverse of the background so it stays readable; for
            // DarkGray (169,169,169) the foreground is (86,86,86).
            var fgColor = Color.FromRgb((byte)(255 - bgColor.R), (byte)(255 - bgColor.G), (byte)(255 - bgColor.B));
            var errorWindow = new ErrorWindow { 
                Message = message, 
                Details = details, 
                Background = new SolidColorBrush(bgColor),
                Foreground = new SolidColorBrush(fgColor),
                Title = appCfg?.Name ?? "Fatal Error",
            };
            new Application().Run(errorWindow);
        }
      
        private static void RunAsBrowserProcess(string[] args)
        {
            try
            {
                // Loads the Chromium subprocess assembly from the entry assembly's folder and
                // drives it through reflection. It enables high-DPI support and then runs
                // BrowserSubprocessExecutable.Main with the original arguments, which blocks until
                // the child process's work ends.
                var assm = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "CefSharp.BrowserSubprocess.Core.dll"));
                assm.GetType("CefSharp.BrowserSubprocess.SubProcess").GetMethod("EnableHighDPISupport")
                    .Invoke(null, Array.Empty<object>());
                var type = assm.GetType("CefSharp.BrowserSubprocess.BrowserSubprocessExecutable");
                var subprocess = type.GetConstructor(new Type[0]).Invoke(new object[0]);
                type.GetMethod("Main", new[] { typeof(IEnumerable<string>) }).Invoke(subprocess, new object[] { args });
            }
            catch (Exception)
            {
            }
        }

        private static string GetWindowTitle(IAppConfig appCfg, IAppEnv appEnv)
        {
            // Production builds show only Major.Minor.Build of the web version. Other builds show
            // the full web and host versions so the exact build is visible in the title bar.
            if (appEnv.IsProductionBuild)
            {
                var v = appEnv.WebVersion;
                return $"{appCfg.Name} - {v.Major}.{v.Minor}.{v.Build}";
            }
            return $"{appCfg.Name} - web:{appEnv.WebFullVersion} - host:{appEnv.HostVersion}";
        }

        private static Color ParseColor(string colorStr)
        {
            try
            {
                // Accepts any string WPF's ColorConverter understands, such as "#FF202020" or
                // "Black". Whenever conversion throws, including for a missing value, it falls
                // back to DarkGray.
                return (Color)ColorConverter.ConvertFromString(colorStr);
            }
            catch
            {
                return Colors.DarkGray;
            }
        }

        private static void InitializeChromium(string userDataFolder, Color bgColor)
        {
            // Bytes are laid out B, G, R, A so that on a little-endian machine ToUInt32 produces
            // 0xAARRGGBB. Alpha is forced to 255, so DarkGray becomes 0xFFA9A9A9.
            var rgba = new byte[] {
                bgColor.B,
                bgColor.G,
                bgColor.R,
                255
            };
            var argb = BitConverter.ToUInt32(rgba);
            var settings = new CefSharp.WinForms.CefSettings
            {
                CachePath = Path.Combine(userDataFolder, "CefSharp", "Cache"),
                LogFile = Path.Combine(userDataFolder, "CefSharp", "debug.log"),
                BackgroundColor = argb,
                BrowserSubprocessPath = Path.Combine(AppContext.BaseDirectory, "CefSharp.BrowserSubprocess.exe"),
            };
            // These switches turn off GPU rendering and pinch zoom, let media autoplay and use
            // media streams without a user gesture, and disable hardware media-key handling.
            settings.CefCommandLineArgs["disable-gpu"] = "1";
            settings.CefCommandLineArgs["disable-gpu-compositing"] = "1";
            settings.CefCommandLineArgs["autoplay-policy"] = "no-user-gesture-required";
            settings.CefCommandLineArgs["enable-media-stream"] = "1";
            settings.CefCommandLineArgs["disable-pinch"] = "1";
            settings.CefCommandLineArgs["disable-features"] = "HardwareMediaKeyHandling";
            // Initialize must run before any browser is created, so Bootstrap calls it before
            // resolving the main window.
            Cef.Initialize(settings, performDependencyCheck: true);
        }

        private static LoggerConfiguration ConfigureLogging(string userDataFolder, bool useDetailedLogging)
        {
            var logLevel = useDetailedLogging ? Serilog.Events.LogEventLevel.Debug : Serilog.Events.LogEventLevel.Information;
            // Microsoft.* sources are logged two levels above the app's level. Debug (1) becomes
            // Warning (3) and Information (2) becomes Error (4).
            var overrideLevel = (Serilog.Events.LogEventLevel)((int)logLevel + 2);
            return new LoggerConfiguration()
                .Enrich.FromLogContext()
                .MinimumLevel.Is(logLevel)
                .MinimumLevel.Override("Microsoft", overrideLevel)
                .WriteTo.Debug()
                .WriteTo.File(
                    path: Path.Combine(userDataFolder, "log.txt"),
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 10_000_000,
                    shared: true,
                    rollOnFileSizeLimit: true,
                    retainedFileCountLimit: 3, encoding: null);
        }
        /// <summary>
        /// Initialize must run before DeleteLegacyContent. Failures are logged and swallowed so the
        /// awaiting startup task still continues.
        /// </summary>
        private static async Task CleanLegacyContentAsync(IContentService contentService)
        {
            try
            {
                contentService.Initialize();
                await contentService.DeleteLegacyContent();
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to copy prepacked content");
            }
        }
    
        private static IAppMonitoring InitAppMonitoring(IAppConfig appCfg, IAppEnv env, IAppData appData)
        {
            var sentryEnabled = appData.GetBool("sentryEnabled");
            // Sentry reporting is chosen only when the config has a string DSN and the stored
            // "sentryEnabled" flag exists and is true. A missing or false flag gives the no-op
            // monitor.
            if (appCfg.Sentry?.Windows?.Dsn is string sentryDsn && sentryEnabled.HasValue && sentryEnabled.Value)
            {
                return new SentryAppMonitoring(new Dictionary<string, string>
                        {
                            { "appId", appCfg.AppId.ToString() },
                            { "version", env.WebFullVersion },
                            { "platform", System.Enum.GetName(typeof(PlatformTypeEnum), env.Platform).ToLowerInvariant() },
                        },
                        sentryDsn,
                        env.Environment);
            }
            else
            {
                return new NoAppMonitoring();
            }
        }

        private static void CreateDirectory(string path)
        {
            try
            {
                // Errors are ignored here. Logging and app data are set up afterwards regardless.
                Directory.CreateDirectory(path);
            }
            catch
            {
            }
        }
        
        private static void Bootstrap(string[] argv)
        {
            // Chromium launches its child processes with a "--type=..." argument. Any argument
            // containing "--type" sends this process down the subprocess path and skips all app
            // startup.
            if (argv.Any(a => a.Contains("--type")))
            {
                RunAsBrowserProcess(argv);
                return;
            }

            var variantFileProvider = new DefaultVariantSelectorFileProvider(new DefaultEmbeddedResourceProvider());
            var appCfg = variantFileProvider.LoadAppConfig();

            var appEnv = new DefaultAppEnv(appCfg);
            var pathHelper = new DefaultPathHelper(appCfg);
            var fileHelper = new DefaultFileHelper();

            // The user data folder must exist before the log file, CEF cache and state file are
            // placed inside it.
            CreateDirectory(pathHelper.UserDataPath);

            var loggerConfig = ConfigureLogging(pathHelper.UserDataPath, appEnv.UseDetailedLogging);

            var appData = new AppData(fileHelper, pathHelper.UserDataStatePath);
            var appMonitoring = InitAppMonitoring(appCfg, appEnv, appData);
            // The monitor is published statically before anything else runs so background task
            // helpers can report failures.
            TaskHelper.AppMonitoring = appMonitoring;
            
            
            var singleInstanceHelper = new NamedMutexSingleInstanceHelper(appCfg.Name, pathHelper, new DefaultHttpHelper(), new DefaultFileHelper());
            // A later instance forwards its arguments, such as files to open, to the running one
            // and exits without starting a server or window.
            if (!singleInstanceHelper.IsFirstInstance)
            {
                singleInstanceHelper.ActivateFirstInstanceAsync(argv).Wait();
                return;
            }

            // The static logger is assigned before the web host is built because UseSerilog() with
            // no arguments writes through Log.Logger.
            Log.Logger = loggerConfig.CreateLogger();

            Log.Logger.Information(" ***********************************");
            Log.Logger.Information($" --- Starting web v{appEnv.WebFullVersion} - host v{appEnv.HostVersion} --- ");
            Log.Logger.Information(" ***********************************");

            
            InitializeChromium(pathHelper.UserDataPath, ParseColor(appCfg.AppWindowBackground));

            // The objects built so far are registered as singletons so that services resolved from
            // the container share these exact instances.
            var host = CreateWebApplication(appCfg, appEnv, services =>
            {
                services.AddSingleton<IAppConfig>(appCfg);
                services.AddSingleton<IAppEnv>(appEnv);
                services.AddSingleton<IPathHelper>(pathHelper);
                services.AddSingleton<IFileHelper>(fileHelper);
                services.AddSingleton<ISingleInstanceHelper>(singleInstanceHelper);
                services.AddSingleton<IVariantSelectorFileProvider>(variantFileProvider);
                services.AddSingleton<IAppData>(appData);
                services.AddSingleton<IAppMonitoring>(appMonitoring);
            });

            var contentService = host.Services.GetService<IContentService>();
            // Legacy content cleanup starts now but is only awaited inside the startup task,
            // before the project service initializes.
            var contentDeleteTask = CleanLegacyContentAsync(contentService);

            
            var configurationService = host.Services.GetService<IConfigurationService>();

            var mainWindow = host.Services.GetService<IMainWindow>();
            mainWindow.Title = GetWindowTitle(appCfg, appEnv);
            mainWindow.FullVersion = appEnv.WebFullVersion + " - " + appEnv.HostVersion;
            mainWindow.FileDropHandler = host.Services.GetService<IFileDropHandler>();
            // The window is fully configured here, before the server starts, because the message
            // loop below begins immediately while the startup task runs.
            mainWindow.EnableLogging(host.Services.GetService<ILogger<MainWindow>>(), appMonitoring);

            // Server setup runs off the UI thread so application.Run can show the window at once.
            // Failures are logged and captured, but the window stays open on whatever address it
            // last had.
            Task.Run(async () =>
            {
                try
                {
                    ConfigureWebApplication(host);

                    await host.StartAsync();
                    // Kestrel listens on port 0, so the real port is known only after StartAsync
                    // and is read from the first bound URL.
                    var uri = new Uri(host.Urls.FirstOrDefault());
                    var splashUrl = new UriBuilder("http://localhost/splash.html") { Port = appEnv.LaunchFromPort8080 ? 8080 : uri.Port }.ToString();

                    mainWindow.Address = splashUrl;
                    
                    await contentDeleteTask;
                    var projectService = host.Services.GetService<IProjectService>();
                    projectService.Initialize();
                    
                    var fileDropHandler = host.Services.GetService<IFileDropHandler>();
                    fileDropHandler.OpenFilesFromArgv(argv);
                    
                    var singleInstanceHelper = host.Services.GetService<ISingleInstanceHelper>();
                    // Publishing the server URL lets later instances find this one and forward
                    // their arguments to it.
                    singleInstanceHelper.PublishContactInfo(uri.ToString());

                    var appUrlService = host.Services.GetService<IAppUrlService>();
                    // The Sentry flag is passed as the enum values The1 or The0, chosen by
                    // SentryHelper.IsSentryEnabled.
                    appUrlService.Initialise(splashUrl, appCfg.AppId, appCfg.DefaultLanguage, uri.Port, (SentryHelper.IsSentryEnabled(appData, appCfg) ? SentryEnabled.The1 : SentryEnabled.The0), appCfg.FullVersion);
                    
                    Log.Logger.Information("Ready to go - switch to " + appUrlService.BootUrl);

                    mainWindow.Address = appUrlService.BootUrl;
                }
                catch (Exception e)
                {
                    Log.Logger.Error(e, "Failed to initialize");
                    appMonitoring.Capture("Failed to initialize");
                }
            });

            var application = new Application();
            // Unhandled exceptions on the UI dispatcher and on any thread are sent to monitoring.
            // Only the message text is captured.
            application.DispatcherUnhandledException += (s, e) =>
            {
                appMonitoring.Capture("An unhandled exception occured: " + e.Exception.Message);
            };
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                appMonitoring.Capture("An unhandled exception occured: " + (e.ExceptionObject as Exception)?.Message);
            };
            application.Run(mainWindow as Window);
        }

        private static bool IsLoopbackOrigin(string origin)
        {
            return Uri.TryCreate(origin, UriKind.Absolute, out var originUri)
                && (originUri.Scheme == Uri.UriSchemeHttp || originUri.Scheme == Uri.UriSchemeHttps)
                && originUri.IsLoopback;
        }

        private static WebApplication CreateWebApplication(IAppConfig appCfg, IAppEnv appEnv, Action<IServiceCollection> addInitialServices)
        {
            var builder = WebApplication.CreateBuilder();

            // addInitialServices runs first, so the instances built in Bootstrap are in the
            // collection before the feature modules register their own services.
            builder.Services.With(services =>
            {
                addInitialServices(services);
                
                services.AddOptions();

                services.AddCors((options) =>
                {
                    options.AddPolicy("open", (b) => 
                    {
                        b.SetIsOriginAllowed(IsLoopbackOrigin)
                         .AllowAnyMethod()
                         .AllowAnyHeader()
                         ;
                    }); 
                });

                services
                    .AddMvc(options =>
                    {
                        // The legacy UseMvc middleware used in ConfigureWebApplication requires
                        // endpoint routing to be turned off.
                        options.EnableEndpointRouting = false;
                    });

                services
                    .AddSingleton<IObserverableHelperFactory, ErrorLoggingObserverableHelperFactory>()
                    .AddSingleton<IJsonHelper, DefaultJsonHelper>()
                    .AddSingleton<IHttpHelper, DefaultHttpHelper>()
                    .AddSingleton<IPrepackedContentProvider, EmbeddedResourcesPrepackedContentProvider>()
                    .AddSingleton<IEmbeddedResourceProvider, DefaultEmbeddedResourceProvider>()
                    .AddSingleton<ITextService, EmbeddedJsonTextService>()
                    .AddClientRpcApi(appEnv.UseDetailedLogging)
                    .AddConfigurationService()
                    .AddHubService()
                    .AddProjectService()
                    .AddContentService()
                    .AddFileService()
                    .AddUIService()
                    ;
            });
            builder.Host.UseSerilog();

            builder.WebHost.ConfigureKestrel(opts =>
            {
                opts.AddServerHeader = false;
                // Binding to loopback port 0 lets the OS pick a free port and keeps the server
                // unreachable from other machines.
                opts.Listen(IPAddress.Loopback, 0);
                // 128 << 20 is 134,217,728 bytes, so request bodies may be up to 128 MiB.
                opts.Limits.MaxRequestBodySize = 128 << 20;
                // Allows synchronous reads and writes of request and response bodies, which
                // Kestrel rejects by default.
                opts.AllowSynchronousIO = true;
            });

            return builder.Build();
        }

        private static WebApplication ConfigureWebApplication(WebApplication app)
        {
            var appCfg = app.Services.GetService<IAppConfig>();

            // Middleware runs in registration order. MVC, WebSockets and the feature modules see
            // each request before the static file handlers below.
            app.UseDeveloperExceptionPage();
            app
                .UseMvc()
                .UseWebSockets()
                .UseClientRpcApi()
                .UseHubService()
                .UseConfigurationService()
                .UseUIService()
                ;

            app.UseCors("open");

            var contentProvider = new CustomContentTypeProvider();
            var prepackedContentProvider = (IWebContentProvider)app.Services.GetService<IPrepackedContentProvider>();
            // The wrapper maps a request path onto embedded resources. "/index.html" is looked up
            // as "variant/web/index.html" here and as "variant/index.html" in the next provider.
            var polyfillerProvider = new RewritePathWebContentProvider(prepackedContentProvider, (p) => $"variant/web{p}");
            var variantProvider = new RewritePathWebContentProvider(prepackedContentProvider, (p) => $"variant{p}");
            var contentPath = app.Services.GetService<IPathHelper>().ContentPath;
            var flipperContentProvider = new FlipperContentWebContentProvider(Options.Create(new FlipperContentWebContentProvider.Options
            {
                DefaultLanguage = appCfg.DefaultLanguage
            }), new PhysicalFileProvider(contentPath));
            
            // The composite returns the first provider that has the file. Downloaded content in
            // the content folder therefore wins over the variant's web files, which in turn win
            // over the rest of the variant tree.
            var fileProvider = new CompositeFileProvider(
                flipperContentProvider,
                polyfillerProvider,
                variantProvider
            );
            // UseDefaultFiles only rewrites a folder request such as "/" to a default file name.
            // It must come before UseStaticFiles, which then serves that file from the same
            // composite provider.
            app.UseDefaultFiles(new DefaultFilesOptions
            {
                FileProvider = fileProvider,
            });
            app.UseStaticFiles(new StaticFileOptions
            {
                FileProvider = fileProvider,
                ContentTypeProvider = contentProvider
            });

            return app;
        }
    }
}
