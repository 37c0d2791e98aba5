/*
 * Registers the content service as a singleton, with options built from the path helper and the
 * bundled app version.
 */
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.Content;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Com.Lego.Flipper.Windows.ServiceConfiguration
{
    internal static class ContentServiceConfiguration
    {
        public static IServiceCollection AddContentService(this IServiceCollection services)
        {
            services.AddSingleton(sp =>
            {
                var paths = sp.GetService<IPathHelper>();
                var variantFileProvider = sp.GetService<IVariantSelectorFileProvider>();
                // The app version file is loaded inside the options factory, so it is read once,
                // when these options are first resolved. Its content stack version becomes the
                // bundled version set.
                var appVersion = variantFileProvider.LoadAppVersion();

                return Options.Create(new DefaultContentService.Options
                {
                    ContentFolder = paths.ContentPath,
                    BundledVersions = appVersion.ContentStackVersion,
                    LegacyDocumentsDir = paths.LegacyDocumentsPath,
                    LegacyPublicDir = paths.LegacyPublicPath,
                });
            });

            services.AddSingleton<IContentService, DefaultContentService>();

            return services;
        }
    }
}
