/*
 * Reads a JSON string and returns it as an AppPermissionStatusEnum value, using Json.NET with the
 * shared Converter.Settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class AppPermissionStatus
    {
        public static AppPermissionStatusEnum FromJson(string json) => JsonConvert.DeserializeObject<AppPermissionStatusEnum>(json, Converter.Settings);
    }
}
