/*
 * Writes JSON-RPC packets to the debug log. When the payload is an array whose first element has a
 * base64 "message" field, the packet text gets a prefix holding that field's byte count and a hex
 * dump. InspectRx skips "/hub/send". InspectTx also skips "/hub/availabledevices" and
 * "/hub/didReceiveMessage".
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Com.Lego.Flipper.Windows.Rpc
{
    class Ev3RpcPacketInspector : IJsonRpcPacketInspector
    {
        readonly ILogger _logger;

        public Ev3RpcPacketInspector(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<Ev3RpcPacketInspector>();
        }

        string DecodeBinaryPayload(IJsonRpcPacket packet)
        {
            // Only the first array element is examined. A payload that is not an array, or is an
            // empty array, returns null and the packet is logged without a prefix.
            if (packet.Payload is JArray && packet.Payload.Count() > 0)
            {
                var b64 = (packet.Payload[0] as JObject)?.SelectToken("$.message")?.Value<string>();
                if (b64 != null)
                {
                    // An invalid base64 string makes Convert.FromBase64String throw a
                    // FormatException, which reaches the inspector's caller.
                    var bytes = Convert.FromBase64String(b64);
                    // The "x02" format gives two lowercase hex digits per byte. For example, bytes
                    // 0x0A and 0xFF give "[2] 0a-ff".
                    var hex = String.Join("-", bytes.Select(b => b.ToString("x02")));
                    return $"[{bytes.Length}] {hex}";
                }
            }
            return null;
        }

        string FormatPacket(IJsonRpcPacket packet)
        {
            var decoded = DecodeBinaryPayload(packet);
            return (decoded != null ? $"EV3 {decoded} " : "") + packet;
        }

        public void InspectRx(IJsonRpcPacket packet)
        {
            if (packet.Method != "/hub/send")
            {
                _logger.LogDebug("Rx RPC: " + FormatPacket(packet));
            }
        }

        public void InspectTx(IJsonRpcPacket packet)
        {
            var packetString = FormatPacket(packet);
            if (packetString != null && packet.Method != "/hub/availabledevices" && packet.Method != "/hub/send" && packet.Method != "/hub/didReceiveMessage")
            {
                _logger.LogDebug("Tx RPC: " + packetString);
            }
        }
    }
}
