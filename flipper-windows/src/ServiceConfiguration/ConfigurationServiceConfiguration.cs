/*
 * Registers the settings, endpoint-configuration, configuration and app-URL services as
 * singletons, along with their options. The options are built from the path helper and the app
 * configuration that the container supplies. Each options object is made by a factory delegate, so
 * file paths and the Windows language are read when the options are first resolved, not when they
 * are registered. After the container is built, UseConfigurationService attaches an adapter to the
 * settings service. On each settings change, the adapter compares the stored language with the
 * last one it saw.
 */
using Com.Lego.Flipper.Windows.ClientRpc;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Com.Lego.Flipper.Windows.ServiceConfiguration
{
    internal static class ConfigurationServiceConfiguration
    {
        /// <summary>
        /// Returns the first language from the Windows user profile preferences, widened to a
        /// specific culture when it has no region part. For example, a neutral tag such as "de"
        /// becomes a specific culture name such as "de-DE".
        /// </summary>
        private static string GetUserAppLanguage()
        {
            try
            {
                var userLanguage = global::Windows.System.UserProfile.GlobalizationPreferences.Languages.First();

                if (!userLanguage.Contains('-'))
                {
                    userLanguage = CultureInfo.CreateSpecificCulture(userLanguage).Name;
                }

                return userLanguage;
            }
            catch (Exception)
            {
                // Any failure falls back to the process's current UI culture. This includes an
                // empty preference list making First throw, or the Windows profile API being
                // unavailable.
                return CultureInfo.CurrentUICulture.Name;
            }
        }

        public static IServiceCollection AddConfigurationService(this IServiceCollection services)
        {
            services.AddSingleton<ISettingsSerializer, JsonSettingsSerializer>();
            services.AddSingleton<ISettingsService, DefaultSettingsService>();

            services.AddSingleton<IEndpointConfigurationSerializer, DefaultEndpointConfigurationSerializer>();
            services.AddSingleton<IConfigurationService, DefaultConfigurationService>();

            services.AddSingleton<IAppUrlService, DefaultAppUrlService>();

            // Settings are read from settings.json, and config.json is passed as the legacy
            // location. Both files sit directly under the user data folder.
            services.AddSingleton(sp =>
            {
                var paths = sp.GetService<IPathHelper>();

                return Options.Create(new JsonSettingsSerializer.Options
                {
                    Path = Path.Combine(paths.UserDataPath, "settings.json"),
                    LegacyPath = Path.Combine(paths.UserDataPath, "config.json"),
                });
            });


            services.AddSingleton(sp =>
            {
                var appConfig = sp.GetService<IAppConfig>();

                // GetUserAppLanguage runs inside this factory, so the Windows language is sampled
                // once, when these options are first resolved. Because the options are a
                // singleton, it then stays fixed for the process. AvailableLanguages is copied
                // into an array at that same moment.
                return Options.Create(new DefaultSettingsService.Options
                {
                    AppId = appConfig.AppId,
                    FallbackLanguage = appConfig.DefaultLanguage,
                    AvailableLanguages = appConfig.AvailableLanguages.ToArray(),
                    WindowsInstallLanguage = GetUserAppLanguage()
                });
            });

            services.AddSingleton(sp =>
            {
                var paths = sp.GetService<IPathHelper>();

                return Options.Create(new DefaultEndpointConfigurationSerializer.Options
                {
                    BasePath = Path.Combine(paths.UserDataPath, "epcfgs"),
                });
            });

            services.AddSingleton(sp =>
            {
                var appConfig = sp.GetService<IAppConfig>();

                return Options.Create(new DefaultConfigurationService.Options
                {
                    AppId = appConfig.AppId,
                    DefaultLanguage = appConfig.DefaultLanguage,
                });
            });

            // The adapter is registered under its own concrete type, not an interface. It is
            // therefore only reached by resolving it directly, as UseConfigurationService does.
            services.AddSingleton<NotifyWebOnSettingsChangedAdapter>();

            return services;
        }

        /// <summary>
        /// Must run after the service provider is built. Both services are resolved from it, so
        /// they are the same singleton instances the rest of the app uses.
        /// </summary>
        public static IApplicationBuilder UseConfigurationService(this IApplicationBuilder app)
        {
            var settingsService = app.ApplicationServices.GetService<ISettingsService>();

            // Important to wire this up in order to correctly
            // set the selected language from the frontend side
            var settingsServiceObserver = app.ApplicationServices.GetService<NotifyWebOnSettingsChangedAdapter>();

            settingsService.AddObserver(settingsServiceObserver);

            return app;
        }

        private class NotifyWebOnSettingsChangedAdapter : ISettingsObserver
        {
            private readonly IConfigurationService _configurationService;
            private readonly IClientRpcConnectionManager _clientRpcConnectionManager;
            private readonly ISettingsService _settingsService;
            /// <summary>
            /// Holds the last language value observed, so that a real language change can be told
            /// apart from changes to other settings.
            /// </summary>
            private string _currentLanguage;

            public NotifyWebOnSettingsChangedAdapter(
                IConfigurationService configurationService,
                IClientRpcConnectionManager clientRpcConnectionManager,
                ISettingsService settingsService)
            {
                _configurationService = configurationService;
                _clientRpcConnectionManager = clientRpcConnectionManager;
                _settingsService = settingsService;
                // Defaults to "en-US" when no language has been stored yet. SettingsChanged uses
                // the same default, so both reads compare alike.
                _currentLanguage = settingsService.GetUserSetting(UserSettingsKey.Language, "en-US");
            }

            public void SettingsChanged()
            {
                var newLanguage = _settingsService.GetUserSetting(UserSettingsKey.Language, "en-US");

                // This is an ordinal string comparison, so a case difference such as "en-us"
                // versus "en-US" counts as a change.
                if (newLanguage != _currentLanguage)
                {
                    _currentLanguage = newLanguage;
                }
            }
        }
    }
}
