/*
 * Reports the expected duration of a hub firmware update as a double; no unit is fixed here, and a
 * missing value reads as 0.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestHubFirmwareUpdatingParams
    {
        [JsonProperty("expectedDuration")]
        public double ExpectedDuration { get; set; }

        public static RpcRequestHubFirmwareUpdatingParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestHubFirmwareUpdatingParams>(json, Converter.Settings);
    }
}
