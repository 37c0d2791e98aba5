/*
 * Holds the AppPermissionKindEnum kind of an app-permissions request; it has the same shape as the
 * open-request class but is a separate type.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestDeviceAppPermissionsRequestParams
    {
        [JsonProperty("kind")]
        public AppPermissionKindEnum Kind { get; set; }

        public static RpcRequestDeviceAppPermissionsRequestParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestDeviceAppPermissionsRequestParams>(json, Converter.Settings);
    }
}
