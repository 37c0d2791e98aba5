/*
 * Requests a new project folder given as an IHostPath, with a MigrateProjects flag that reads
 * false when absent.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestProjectsChangeProjectFolderParams
    {
        [JsonProperty("migrateProjects")]
        public bool MigrateProjects { get; set; }

        [JsonProperty("path")]
        public IHostPath Path { get; set; }

        public static RpcRequestProjectsChangeProjectFolderParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestProjectsChangeProjectFolderParams>(json, Converter.Settings);
    }

    /// <summary>
    /// IHostPath holds a name and an optional metadata string. Metadata is dropped from output when
    /// null, and its own FromJson lets a path be parsed by itself.
    /// </summary>
    public class IHostPath
    {
        [JsonProperty("metadata", NullValueHandling = NullValueHandling.Ignore)]
        public string Metadata { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public static IHostPath FromJson(string json) => JsonConvert.DeserializeObject<IHostPath>(json, Converter.Settings);
    }
}
