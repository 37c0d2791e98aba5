/*
 * Lists the local paths of the resources to delete; an absent localPaths key leaves the array null
 * rather than empty.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestContentDeleteResourcesParams
    {
        [JsonProperty("localPaths")]
        public string[] LocalPaths { get; set; }

        public static RpcRequestContentDeleteResourcesParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestContentDeleteResourcesParams>(json, Converter.Settings);
    }
}
