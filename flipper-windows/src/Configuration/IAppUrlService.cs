/*
 * Takes the splash URL, app id, language, web server port, Sentry flag and version through
 * Initialise, and exposes the resulting boot and debug URLs.
 */
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Configuration
{
    public interface IAppUrlService
    {
        void Initialise(string splashUrl, string appId, string defaultLanguage, int webServerPort,
            SentryEnabled sentryEnabled, string fullVersion);

        string BootUrl
        {
            get;
        }

        string DebugUrl
        {
            get;
        }
    }
}
