/*
 * Identifies the project to delete by its projectId string; FromJson parses it with the shared
 * Converter.Settings.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestProjectsDeleteParams
    {
        [JsonProperty("projectId")]
        public string ProjectId { get; set; }

        public static RpcRequestProjectsDeleteParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestProjectsDeleteParams>(json, Converter.Settings);
    }
}
