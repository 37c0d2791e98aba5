/*
 * Reads a JSON string and returns it as a PlatformTypeEnum value, using Json.NET with the shared
 * Converter.Settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class PlatformType
    {
        public static PlatformTypeEnum FromJson(string json) => JsonConvert.DeserializeObject<PlatformTypeEnum>(json, Converter.Settings);
    }
}
