/*
 * Reads a JSON string into an IUserSettings object, not an IUserSetting, via Json.NET and
 * Converter.Settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class IUserSetting
    {
        public static IUserSettings FromJson(string json) => JsonConvert.DeserializeObject<IUserSettings>(json, Converter.Settings);
    }
}
