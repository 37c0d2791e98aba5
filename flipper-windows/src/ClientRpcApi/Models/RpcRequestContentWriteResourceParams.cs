/*
 * Pairs a resource string with the local path it is written to; both come from JSON through
 * FromJson and stay null when their keys are missing.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestContentWriteResourceParams
    {
        [JsonProperty("localPath")]
        public string LocalPath { get; set; }

        [JsonProperty("resource")]
        public string Resource { get; set; }

        public static RpcRequestContentWriteResourceParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestContentWriteResourceParams>(json, Converter.Settings);
    }
}
