/*
 * Describes a hub connect request: the found device to connect to, plus an optional BLE service
 * description. IDeviceFound holds the device's id, name and connection type, with the
 * per-transport blocks Ble, Btc and Serial, each left null when absent. IbleService names the
 * service, its receive and transmit characteristic UUIDs and a write method, and the start-scan
 * request also uses it.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    public class RpcRequestHubConnectParams
    {
        [JsonProperty("bleService", NullValueHandling = NullValueHandling.Ignore)]
        public IbleService BleService { get; set; }

        [JsonProperty("device")]
        public IDeviceFound Device { get; set; }

        public static RpcRequestHubConnectParams FromJson(string json) => JsonConvert.DeserializeObject<RpcRequestHubConnectParams>(json, Converter.Settings);
    }

    /// <summary>
    /// UUIDs are kept as strings exactly as sent; nothing here parses them into Guid values.
    /// </summary>
    public class IbleService
    {
        [JsonProperty("receiveCharacteristicUUID")]
        public string ReceiveCharacteristicUuid { get; set; }

        [JsonProperty("serviceUUID")]
        public string ServiceUuid { get; set; }

        [JsonProperty("transmitCharacteristicUUID")]
        public string TransmitCharacteristicUuid { get; set; }

        [JsonProperty("writeMethod")]
        public BleCharacteristicWriteMethodEnum WriteMethod { get; set; }

        public static IbleService FromJson(string json) => JsonConvert.DeserializeObject<IbleService>(json, Converter.Settings);
    }

    /// <summary>
    /// Type is bound to HubConnectionTypeEnum on its own, and the Ble, Btc and Serial blocks
    /// deserialize independently of it.
    /// </summary>
    public class IDeviceFound
    {
        [JsonProperty("ble", NullValueHandling = NullValueHandling.Ignore)]
        public Ble Ble { get; set; }

        [JsonProperty("btc", NullValueHandling = NullValueHandling.Ignore)]
        public Btc Btc { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("serial", NullValueHandling = NullValueHandling.Ignore)]
        public Serial Serial { get; set; }

        [JsonProperty("type")]
        public HubConnectionTypeEnum Type { get; set; }

        public static IDeviceFound FromJson(string json) => JsonConvert.DeserializeObject<IDeviceFound>(json, Converter.Settings);
    }

    public class Ble
    {
        [JsonProperty("manufacturerData", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> ManufacturerData { get; set; }

        [JsonProperty("rssi")]
        public double Rssi { get; set; }
    }

    /// <summary>
    /// Btc.Rssi is double? unlike Ble.Rssi, so a missing value stays null instead of reading as 0.
    /// </summary>
    public class Btc
    {
        [JsonProperty("rssi", NullValueHandling = NullValueHandling.Ignore)]
        public double? Rssi { get; set; }
    }

    /// <summary>
    /// Product and vendor ids are read as doubles, so JSON numbers with fractions or beyond int
    /// range parse without error.
    /// </summary>
    public class Serial
    {
        [JsonProperty("productId")]
        public double ProductId { get; set; }

        [JsonProperty("vendorId")]
        public double VendorId { get; set; }
    }
}
