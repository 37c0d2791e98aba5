/*
 * Holds the parameters of the content clean-temp request: a single tmpId string, which FromJson
 * reads with the shared Converter.Settings.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestContentCleanTempParams
    {
        [JsonProperty("tmpId")]
        public string TmpId { get; set; }

        public static RpcRequestContentCleanTempParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestContentCleanTempParams>(json, Converter.Settings);
    }
}
