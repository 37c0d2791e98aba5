/*
 * Names the version-one HTTP POST requests of the client API.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    public enum ClientApiV1HttpPostRequestEnum {
        V1SentryEnabled,
    }
}
