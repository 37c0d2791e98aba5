/*
 * Turns a JSON string into an AutoConnectStatusEnum value through Json.NET, applying the shared
 * Converter.Settings for the conversion.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class AutoConnectStatus
    {
        public static AutoConnectStatusEnum FromJson(string json) => JsonConvert.DeserializeObject<AutoConnectStatusEnum>(json, Converter.Settings);
    }
}
