/*
 * Describes where a folder selection starts and whether it is interactive.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestDeviceSelectFolderParams
    {
        /// <summary>
        /// Folder? is a nullable value type, so an absent initialFolder stays null rather than
        /// becoming a default Folder. Interactive has no such marker and reads false when absent.
        /// </summary>
        [JsonProperty("initialFolder", NullValueHandling = NullValueHandling.Ignore)]
        public Folder? InitialFolder { get; set; }

        [JsonProperty("initialPath", NullValueHandling = NullValueHandling.Ignore)]
        public string InitialPath { get; set; }

        [JsonProperty("interactive")]
        public bool Interactive { get; set; }

        public static RpcRequestDeviceSelectFolderParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestDeviceSelectFolderParams>(json, Converter.Settings);
    }
}
