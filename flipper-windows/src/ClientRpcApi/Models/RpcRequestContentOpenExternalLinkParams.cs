/*
 * Carries the link string of the open-link request; FromJson parses it with the shared
 * Converter.Settings and leaves Link null when absent.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestContentOpenExternalLinkParams
    {
        [JsonProperty("link")]
        public string Link { get; set; }

        public static RpcRequestContentOpenExternalLinkParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestContentOpenExternalLinkParams>(json, Converter.Settings);
    }
}
