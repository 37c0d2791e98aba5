/*
 * Two-valued flag passed to IAppUrlService.Initialise along with the other URL inputs.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    public enum SentryEnabled {
        The0,
        The1,
    }
}
