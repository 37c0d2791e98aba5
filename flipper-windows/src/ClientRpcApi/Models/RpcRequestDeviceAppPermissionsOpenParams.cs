/*
 * Names the permission kind for the app-permissions-open request, bound to AppPermissionKindEnum;
 * an absent key leaves the enum's default value.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestDeviceAppPermissionsOpenParams
    {
        [JsonProperty("kind")]
        public AppPermissionKindEnum Kind { get; set; }

        public static RpcRequestDeviceAppPermissionsOpenParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestDeviceAppPermissionsOpenParams>(json, Converter.Settings);
    }
}
