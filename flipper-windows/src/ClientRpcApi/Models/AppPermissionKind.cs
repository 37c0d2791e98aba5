/*
 * Reads a JSON string and returns it as an AppPermissionKindEnum value, using Json.NET with the
 * shared Converter.Settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class AppPermissionKind
    {
        public static AppPermissionKindEnum FromJson(string json) => JsonConvert.DeserializeObject<AppPermissionKindEnum>(json, Converter.Settings);
    }
}
