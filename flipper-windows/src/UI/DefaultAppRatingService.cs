/*
 * Shows a rating dialog through a type loaded by reflection from an interop DLL beside the running
 * assembly, and maps its integer result onto AppRatingResult. GetAppRatingInterop builds a fresh
 * instance on every call and returns null when anything in the loading fails. ShowAppRatingDialog
 * answers Error for a null instance. Otherwise it makes the call on the UI dispatcher and turns
 * any exception there into Error as well.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.UI
{
    public class DefaultAppRatingService : IAppRatingService
    {
        private readonly ILogger<DefaultAppRatingService> _logger;

        public DefaultAppRatingService(ILogger<DefaultAppRatingService> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A missing DLL, type or parameterless constructor all end in the catch, which logs a
        /// warning, so the caller only ever sees null for "unsupported".
        /// </summary>
        private object GetAppRatingInterop()
        {
            try
            {
                var currentDir = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName;
                var assembly = Assembly.LoadFrom(Path.Join(currentDir, "flipper-windows.interop.dll"));
                var appRatingInteropType = assembly.GetType("Com.Lego.Flipper.Windows.Interop.AppRatingInterop");
                var constructor = appRatingInteropType.GetConstructor(Type.EmptyTypes);
                return constructor.Invoke(null);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "AppRating not supported on this platform");
            }

            return null;
        }

        public async Task<AppRatingResult> ShowAppRatingDialog()
        {
            var interop = GetAppRatingInterop();
            if (interop == null)
            {
                return AppRatingResult.Error;
            }

            // Because the lambda is async, Dispatcher.Invoke returns the Task it created, and
            // awaiting that waits for the dialog's result rather than only for the dispatch.
            return await Application.Current.Dispatcher.Invoke(async () =>
            {
                try
                {
                    var method = interop.GetType().GetMethod("ShowAppRatingDialog");
                    var task = (Task<int>) method.Invoke(interop, null);
                    // The awaited int is cast straight to the enum, so the interop's return values
                    // must follow AppRatingResult's numbering.
                    return (AppRatingResult) (await task);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Failed to open app rating dialog");
                }
                return AppRatingResult.Error;
            });
        }
    }
}
