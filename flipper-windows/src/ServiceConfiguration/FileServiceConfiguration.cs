/*
 * Registers the default file service as the single shared IFileService instance for the whole
 * application.
 */
using Com.Lego.Flipper.Windows.Files;
using Microsoft.Extensions.DependencyInjection;

namespace Com.Lego.Flipper.Windows.ServiceConfiguration
{
    internal static class FileServiceConfiguration
    {
        public static IServiceCollection AddFileService(this IServiceCollection services)
        {
            services.AddSingleton<IFileService, DefaultFileService>();

            return services;
        }
    }
}
