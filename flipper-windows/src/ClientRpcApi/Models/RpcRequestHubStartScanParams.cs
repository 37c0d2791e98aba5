/*
 * Starts a scan for one HubConnectionTypeEnum type, optionally narrowed by an IbleService
 * description that is omitted from output when null and left null when absent.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestHubStartScanParams
    {
        [JsonProperty("bleService", NullValueHandling = NullValueHandling.Ignore)]
        public IbleService BleService { get; set; }

        [JsonProperty("type")]
        public HubConnectionTypeEnum Type { get; set; }

        public static RpcRequestHubStartScanParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestHubStartScanParams>(json, Converter.Settings);
    }
}
