/*
 * Parses JSON text into a dictionary of string keys and untyped values, with no typed model, using
 * Json.NET and Converter.Settings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class RpcResponseGamepadSubscribeParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Converter.Settings);
    }
}
