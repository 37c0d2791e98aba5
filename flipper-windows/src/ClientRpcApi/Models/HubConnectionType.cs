/*
 * Reads a JSON string and returns it as a HubConnectionTypeEnum value, using Json.NET with the
 * shared Converter.Settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class HubConnectionType
    {
        public static HubConnectionTypeEnum FromJson(string json) => JsonConvert.DeserializeObject<HubConnectionTypeEnum>(json, Converter.Settings);
    }
}
