/*
 * Gives the hubMac and localMac strings and a timeoutMsec value for auto-connecting; the timeout
 * is a double and reads as 0 when absent.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestHubAutoConnectParams
    {
        [JsonProperty("hubMac")]
        public string HubMac { get; set; }

        [JsonProperty("localMac")]
        public string LocalMac { get; set; }

        [JsonProperty("timeoutMsec")]
        public double TimeoutMsec { get; set; }

        public static RpcRequestHubAutoConnectParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestHubAutoConnectParams>(json, Converter.Settings);
    }
}
