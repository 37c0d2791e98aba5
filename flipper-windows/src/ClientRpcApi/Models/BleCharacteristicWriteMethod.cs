/*
 * Reads a JSON string and returns it as a BleCharacteristicWriteMethodEnum value, using Json.NET
 * with the shared Converter.Settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class BleCharacteristicWriteMethod
    {
        public static BleCharacteristicWriteMethodEnum FromJson(string json) => JsonConvert.DeserializeObject<BleCharacteristicWriteMethodEnum>(json, Converter.Settings);
    }
}
