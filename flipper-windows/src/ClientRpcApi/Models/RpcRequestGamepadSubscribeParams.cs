/*
 * Holds the target rate in hertz for a gamepad subscription as a double; a missing targetHz reads
 * as 0.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;

    using Newtonsoft.Json;

    public class RpcRequestGamepadSubscribeParams
    {
        [JsonProperty("targetHz")]
        public double TargetHz { get; set; }

        public static RpcRequestGamepadSubscribeParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestGamepadSubscribeParams>(json, Converter.Settings);
    }
}
