/*
 * Names the HubConnectionTypeEnum type whose scan is stopped; a missing type key leaves the enum's
 * default value.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestHubStopScanParams
    {
        [JsonProperty("type")]
        public HubConnectionTypeEnum Type { get; set; }

        public static RpcRequestHubStopScanParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestHubStopScanParams>(json, Converter.Settings);
    }
}
