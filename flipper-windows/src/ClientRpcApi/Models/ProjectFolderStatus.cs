/*
 * Turns a JSON string into a ProjectFolderStatusEnum value through Json.NET, applying the shared
 * Converter.Settings for the conversion.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class ProjectFolderStatus
    {
        public static ProjectFolderStatusEnum FromJson(string json) => JsonConvert.DeserializeObject<ProjectFolderStatusEnum>(json, Converter.Settings);
    }
}
