/*
 * Carries the settings to save as a map from setting name to IUserSettings, each wrapping one
 * value of any JSON type.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    public class RpcRequestSettingsSaveParams
    {
        [JsonProperty("settings")]
        public Dictionary<string, IUserSettings> Settings { get; set; }

        public static RpcRequestSettingsSaveParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestSettingsSaveParams>(json, Converter.Settings);
    }

    public class IUserSettings
    {
        [JsonProperty("value")]
        public object Value { get; set; }

        /// <summary>
        /// Unlike the other FromJson helpers, this one returns a whole name-to-setting dictionary,
        /// which matches the shape of the settings field rather than a single IUserSettings.
        /// </summary>
        public static Dictionary<string, IUserSettings> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, IUserSettings>>(json, Converter.Settings);
    }
}
