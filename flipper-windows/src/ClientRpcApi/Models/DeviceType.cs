/*
 * Turns a JSON string into a DeviceTypeEnum value through Json.NET, applying the shared
 * Converter.Settings for it.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class DeviceType
    {
        public static DeviceTypeEnum FromJson(string json) => JsonConvert.DeserializeObject<DeviceTypeEnum>(json, Converter.Settings);
    }
}
