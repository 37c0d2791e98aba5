/*
 * Identifies the project for the save-as request by its projectId string; FromJson parses it with
 * the shared Converter.Settings.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestProjectsSaveAsParams
    {
        [JsonProperty("projectId")]
        public string ProjectId { get; set; }

        public static RpcRequestProjectsSaveAsParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestProjectsSaveAsParams>(json, Converter.Settings);
    }
}
