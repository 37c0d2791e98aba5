/*
 * Registers the UI singletons in the dependency injection container and connects them once the
 * application starts. AddUIService adds the services, builds the DefaultUIService options from the
 * app config and environment, and chooses a headless or a real main window. UseUIService runs on
 * the built provider: it disables file save, registers the settings observer and applies the
 * current settings once, and for a real MainWindow restores and saves dev-tools visibility while
 * debug mode is on. The observer pushes language and debug settings into the text and menu
 * services, and the event adapter maps clicked menu keys to web notifications or window actions.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System.Linq;
using Microsoft.AspNetCore.Builder;

namespace Com.Lego.Flipper.Windows.ServiceConfiguration
{
    using System.ComponentModel;
    using Com.Lego.Flipper.Windows.ClientRpc;
    using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
    using Com.Lego.Flipper.Windows.Configuration;
    using Com.Lego.Flipper.Windows.I18n;
    using Com.Lego.Flipper.Windows.Util;
    using Com.Lego.Flipper.Windows.UI;
    internal static class UIServiceConfiguration
    {
        public static IServiceCollection AddUIService(this IServiceCollection services)
        {
            services.AddSingleton<IUIService, DefaultUIService>();
            services.AddSingleton<IAppRatingService, DefaultAppRatingService>();
            // The options are built on first resolution. IAppConfig and IAppEnv must both be
            // registered, because GetService returns null for a missing service and the property
            // reads below would then throw.
            services.AddSingleton<IOptions<DefaultUIService.Options>>(sp =>
            {
                var appConfig = sp.GetService<IAppConfig>();
                var appEnv = sp.GetService<IAppEnv>();
                return Microsoft.Extensions.Options.Options.Create(new DefaultUIService.Options
                {
                    Extensions = appConfig.FileAssociations,
                    IsRunningFromWindowsStore = appEnv.IsUwp,
                    ShortName = appConfig.ShortName,
                    IsMindstorms = appConfig.IsMindstorms()
                });
            });
            services.AddSingleton<IUIEventHandler, UIEventHandlerAdapter>();
            services.AddSingleton<UISettingsObserver>();
            services.AddSingleton<IMainWindow>(sp =>
            {
                var appEnv = sp.GetService<IAppEnv>();
                // The argument is compared in lowercase, so "--RunHeadless" also matches.
                // Production builds always get the real MainWindow, whatever the arguments.
                if (Environment.GetCommandLineArgs().Any(a => a.ToLower() == "--runheadless") && !appEnv.IsProductionBuild)
                {
                    return new HeadlessWindow();
                }
                return new MainWindow();
            });
            return services;
        }

        public static IApplicationBuilder UseUIService(this IApplicationBuilder app)
        {
            var settings = app.ApplicationServices.GetService<ISettingsService>();
            var observer = app.ApplicationServices.GetService<UISettingsObserver>();

            var uiService = app.ApplicationServices.GetService<IUIService>();

            // File save starts disabled.
            uiService.MenuSetFileSaveEnabled(false);

            settings.AddObserver(observer);
            // SettingsChanged is called directly once so the stored language and debug state take
            // effect immediately, without waiting for a settings change.
            observer.SettingsChanged();

            // The "as" cast yields null for a HeadlessWindow, so the dev-tools handling below runs
            // only for the real window.
            var mainWindow = app.ApplicationServices.GetService<IMainWindow>() as MainWindow;

            if (mainWindow != null)
            {
                var devtoolsKey = "host.showdevtools";
                // The saved dev-tools visibility, which defaults to false, is restored only while
                // debug mode is on. With debug mode off, the window keeps its own default.
                if (settings.GetUserSetting<bool>(UserSettingsKey.DebugMode, false))
                {
                    mainWindow.DebugToolsVisible = settings.GetUserSetting(devtoolsKey, false);
                }



                mainWindow.Closing += delegate(object _, CancelEventArgs e)
                {
                    if (settings.GetUserSetting<bool>(UserSettingsKey.DebugMode, false))
                    {
                        settings.SetUserSetting(devtoolsKey, mainWindow.DebugToolsVisible);
                    }
                };
            }

            return app;
        }

        /// <summary>
        /// Observer that re-reads the language and debug settings each time it is notified and
        /// applies them to the text and menu services.
        /// </summary>
        class UISettingsObserver : ISettingsObserver
        {
            readonly ISettingsService _settingsService;
            readonly IUIService _uiService;
            readonly ITextService _textService;

            public UISettingsObserver(ISettingsService settingsService, IUIService uiService, ITextService textService)
            {
                _settingsService = settingsService;
                _uiService = uiService;
                _textService = textService;
            }

            public void SettingsChanged()
            {
                // Unset settings fall back to "en-US" and false.
                var lang = _settingsService.GetUserSetting(UserSettingsKey.Language, "en-US");
                var debug = _settingsService.GetUserSetting(UserSettingsKey.DebugMode, false);

                _textService.SetLanguage(lang);
                // The language is set before the menu translations are refreshed, so the menu
                // picks up the newly selected language.
                _uiService.MenuUpdateTranslations();
                _uiService.MenuSetDebugEnabled(debug);
            }
        }

        class UIEventHandlerAdapter : IUIEventHandler
        {
            readonly ITextService _textService;
            readonly IMainWindow _mainWindow;
            readonly IClientRpcConnectionManager _connectionManager;
            readonly IJsonHelper _jsonHelper;


            public UIEventHandlerAdapter(ITextService textService, IMainWindow mainWindow, IClientRpcConnectionManager connectionManager, IJsonHelper jsonHelper)
            {
                _textService = textService;
                _mainWindow = mainWindow;
                _connectionManager = connectionManager;
                _jsonHelper = jsonHelper;
            }

            /// <summary>
            /// Wraps the item in click params, converts them to a JObject and broadcasts a
            /// MenuItemClicked notification through the connection manager. The broadcast task is
            /// not awaited.
            /// </summary>
            void SendClickToWeb(MenuBarItemEnum menuItem)
            {
                var inner = new RpcNotifyMenuItemClickedParams
                {
                    Item = menuItem
                };

                _connectionManager.BroadcastAsync(ClientApiNotificationEnum.MenuItemClicked, _jsonHelper.ToJObject(inner));
            }

            public void OnMenuItemClicked(string key)
            {
                // The menu keys are fetched on every click and compared by string equality. Case
                // guards are used because these keys are runtime values, not constants a switch
                // label can hold.
                var keys = _textService.GetKeys<I18n.IAppText.IMenu>();
                switch (key)
                {
                    case var ck when ck == keys.File.NewProject:
                        SendClickToWeb(MenuBarItemEnum.NewProject);
                        break;
                    case var ck when ck == keys.File.Open:
                        SendClickToWeb(MenuBarItemEnum.OpenProject);
                        break;
                    case var ck when ck == keys.File.MoveTo:
                        SendClickToWeb(MenuBarItemEnum.MoveTo);
                        break;
                    case var ck when ck == keys.File.SaveAs:
                        SendClickToWeb(MenuBarItemEnum.SaveAs);
                        break;
                    case var ck when ck == keys.File.Share:
                        SendClickToWeb(MenuBarItemEnum.Share);
                        break;
                    case var ck when ck == keys.Settings:
                        SendClickToWeb(MenuBarItemEnum.Settings);
                        break;
                    case var ck when ck == keys.Help.Item:
                        SendClickToWeb(MenuBarItemEnum.Help);
                        break;
                    // The debug entries act on the window directly instead of notifying the web
                    // side. A key that matches no case causes no action.
                    case var ck when ck == keys.Debug.ToggleDevTools:
                        _mainWindow.ToggleDebugTools();
                        break;
                    case var ck when ck == keys.Debug.ForceReload:
                        _mainWindow.Reload(reloadLocal: true);
                        break;
                    case var ck when ck == keys.Debug.Reload:
                        _mainWindow.Reload(reloadLocal: true);
                        break;
                }
            }
        }
    }
}
