/*
 * Identifies the hub to disconnect by its id string; FromJson parses it and leaves Id null when
 * the key is absent.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestHubDisconnectParams
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        public static RpcRequestHubDisconnectParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestHubDisconnectParams>(json, Converter.Settings);
    }
}
