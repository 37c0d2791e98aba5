/*
 * Decides whether Sentry reporting is on. A stored sentryEnabled setting wins whenever present;
 * otherwise reporting is on exactly when the config carries a Windows DSN.
 */
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Microsoft.Extensions.Logging;
using Sentry;

namespace Com.Lego.Flipper.Windows.Util
{
    public class SentryHelper
    {
        public static bool IsSentryEnabled(AppData appData, IAppConfig appCfg)
        {
            // stored app setting overrides app config
            return appData.GetBool("sentryEnabled") ?? (appCfg.Sentry?.Windows?.Dsn != null);
        }
    }
}
