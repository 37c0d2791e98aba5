/*
 * True when the app config's Name contains MINDSTORMS in any letter case; a null Name gives false.
 */
using System;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Util
{
    public static class AppConfigExtensions
    {
        public static bool IsMindstorms(this IAppConfig appConfig)
        {
            return appConfig.Name?.Contains("MINDSTORMS", StringComparison.OrdinalIgnoreCase) ?? false;
        }
    }
}
