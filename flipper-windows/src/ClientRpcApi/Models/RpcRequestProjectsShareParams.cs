/*
 * Identifies the project to share by its projectId string; FromJson parses it with the shared
 * Converter.Settings.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestProjectsShareParams
    {
        [JsonProperty("projectId")]
        public string ProjectId { get; set; }

        public static RpcRequestProjectsShareParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestProjectsShareParams>(json, Converter.Settings);
    }
}
