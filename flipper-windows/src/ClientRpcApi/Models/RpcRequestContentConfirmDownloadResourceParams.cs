/*
 * Holds the tmpId that a confirm-download-resource request refers to; FromJson reads it from JSON
 * text with the shared Converter.Settings.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestContentConfirmDownloadResourceParams
    {
        [JsonProperty("tmpId")]
        public string TmpId { get; set; }

        public static RpcRequestContentConfirmDownloadResourceParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestContentConfirmDownloadResourceParams>(json, Converter.Settings);
    }
}
