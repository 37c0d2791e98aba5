/*
 * Pairs a hub id with the message string to send to it; both are plain strings and stay null when
 * their keys are absent.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestHubSendParams
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        public static RpcRequestHubSendParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestHubSendParams>(json, Converter.Settings);
    }
}
