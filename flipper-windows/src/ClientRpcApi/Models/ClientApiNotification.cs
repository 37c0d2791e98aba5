/*
 * Turns a JSON string into a ClientApiNotificationEnum value through Json.NET, applying the shared
 * Converter.Settings for the conversion.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class ClientApiNotification
    {
        public static ClientApiNotificationEnum FromJson(string json) => JsonConvert.DeserializeObject<ClientApiNotificationEnum>(json, Converter.Settings);
    }
}
