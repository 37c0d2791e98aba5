/*
 * Carries a codestack response identified by id and language, with error and image as optional
 * extras.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestContentCodestackResponseParams
    {
        /// <summary>
        /// NullValueHandling.Ignore drops these members from output when they are null and skips a
        /// JSON null when reading, so Error and Image stay null when absent.
        /// </summary>
        [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
        public string Error { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("image", NullValueHandling = NullValueHandling.Ignore)]
        public string Image { get; set; }

        [JsonProperty("language")]
        public string Language { get; set; }

        public static RpcRequestContentCodestackResponseParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestContentCodestackResponseParams>(json, Converter.Settings);
    }
}
