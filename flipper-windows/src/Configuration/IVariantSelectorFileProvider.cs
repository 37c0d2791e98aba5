using System.IO;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Configuration
{
    internal interface IVariantSelectorFileProvider
    {
        /// <summary>
        /// Load the config file
        /// </summary>
        IAppConfig LoadAppConfig();
        /// <summary>
        /// Loads app version data
        /// </summary>
        IAppVersion LoadAppVersion();
        /// <summary>
        /// The same app config as LoadAppConfig, but as an unparsed stream.
        /// </summary>
        Stream LoadAppConfigRaw();
    }
}
