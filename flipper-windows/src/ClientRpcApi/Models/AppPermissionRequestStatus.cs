/*
 * Turns a JSON string into an AppPermissionRequestStatusEnum value through Json.NET, applying the
 * shared Converter.Settings for the conversion.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class AppPermissionRequestStatus
    {
        public static AppPermissionRequestStatusEnum FromJson(string json) => JsonConvert.DeserializeObject<AppPermissionRequestStatusEnum>(json, Converter.Settings);
    }
}
