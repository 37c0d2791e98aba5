/*
 * Writes JSON-RPC packets to the debug log. When the first payload element is marked with encoding
 * "base64", its message is decoded as UTF-8 text and added as a "ujson" prefix. FormatPacket
 * returns null for decoded text that contains {"m":0 or {"m":2, and InspectTx then skips logging
 * that packet.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Com.Lego.Flipper.Windows.Rpc
{
    class MicroJsonRpcPacketInspector : IJsonRpcPacketInspector
    {
        readonly ILogger _logger;

        public MicroJsonRpcPacketInspector(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<MicroJsonRpcPacketInspector>();
        }

        string TryDecodeUJson(IJsonRpcPacket packet)
        {
            // Only the first element of a non-empty array payload is checked. Any other payload
            // returns null and the packet text is logged alone.
            if (packet.Payload is JArray && packet.Payload.Count() > 0 && (packet.Payload[0] as JObject)?.SelectToken("$.encoding")?.Value<string>() == "base64") {
                var b64 = (packet.Payload[0] as JObject)?.SelectToken("$.message")?.Value<string>();
                // An invalid base64 message makes Convert.FromBase64String throw, and the
                // exception reaches the inspector's caller.
                var bytes = Convert.FromBase64String(b64);
                return System.Text.Encoding.UTF8.GetString(bytes);
            }
            return null;
        }

        string FormatPacket(IJsonRpcPacket packet)
        {
            var ujson = TryDecodeUJson(packet);
            if (ujson != null) {
                // This is a plain substring match. Decoded text {"m":0,"p":[]} matches, and so
                // does {"m":21}, because it contains {"m":2.
                if (ujson.Contains("{\"m\":0") || ujson.Contains("{\"m\":2")) {
                    return null;
                }
            }

            return (ujson != null ? $"ujson {ujson} " : "") + packet;
        }

        public void InspectRx(IJsonRpcPacket packet)
        {
            _logger.LogDebug("Rx RPC: " + FormatPacket(packet));
        }

        public void InspectTx(IJsonRpcPacket packet)
        {
            var packetString = FormatPacket(packet);
            // Besides the filtered ujson messages, "/hub/availabledevices" packets are never
            // logged on transmit.
            if (packetString != null && packet.Method != "/hub/availabledevices") {
                _logger.LogDebug("Tx RPC: " + packetString);
            }
        }
    }
}
