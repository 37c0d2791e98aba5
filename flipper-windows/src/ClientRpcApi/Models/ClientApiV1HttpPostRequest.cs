/*
 * Reads a JSON string and returns it as a ClientApiV1HttpPostRequestEnum value, using Json.NET
 * with the shared Converter.Settings.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    public class ClientApiV1HttpPostRequest
    {
        public static ClientApiV1HttpPostRequestEnum FromJson(string json) => JsonConvert.DeserializeObject<ClientApiV1HttpPostRequestEnum>(json, Converter.Settings);
    }
}
