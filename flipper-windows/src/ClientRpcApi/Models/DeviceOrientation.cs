/*
 * Turns a JSON string into a DeviceOrientationEnum value through Json.NET, applying the shared
 * Converter.Settings for the conversion.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class DeviceOrientation
    {
        public static DeviceOrientationEnum FromJson(string json) => JsonConvert.DeserializeObject<DeviceOrientationEnum>(json, Converter.Settings);
    }
}
