/*
 * Identifies the project to move by its projectId string, parsed by FromJson with the shared
 * Converter.Settings.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestProjectsMoveParams
    {
        [JsonProperty("projectId")]
        public string ProjectId { get; set; }

        public static RpcRequestProjectsMoveParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestProjectsMoveParams>(json, Converter.Settings);
    }
}
