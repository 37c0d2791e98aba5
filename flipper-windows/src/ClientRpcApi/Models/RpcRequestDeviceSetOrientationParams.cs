/*
 * Carries the requested DeviceOrientationEnum orientation; an absent key leaves the enum's default
 * value rather than failing.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestDeviceSetOrientationParams
    {
        [JsonProperty("orientation")]
        public DeviceOrientationEnum Orientation { get; set; }

        public static RpcRequestDeviceSetOrientationParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestDeviceSetOrientationParams>(json, Converter.Settings);
    }
}
