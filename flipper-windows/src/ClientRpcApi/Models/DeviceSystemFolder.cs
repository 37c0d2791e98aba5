/*
 * Reads a JSON string into a Folder instance, not a DeviceSystemFolder, via Json.NET and
 * Converter.Settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class DeviceSystemFolder
    {
        public static Folder FromJson(string json) => JsonConvert.DeserializeObject<Folder>(json, Converter.Settings);
    }
}
