/*
 * Wraps another packet serializer and converts between its packets and the Flipper request shape.
 * Deserialize wraps each parsed packet in a Deflipperifyer, which unpacks request params of the
 * form {"values":…,"version":…} and always exposes the payload as a JArray. Serialize first
 * rebuilds the outgoing packet through the packet factory, so method names are checked against the
 * client API enums, and then hands the result to the wrapped serializer.
 */
using System;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Rpc
{
    using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

    class FlipperJsonRpcPacketSerializer : IFlipperJsonRpcPacketSerializer
    {
        readonly ILogger<FlipperJsonRpcPacketSerializer> _logger;
        readonly IJsonRpcPacketFactory _packetFactory;
        readonly IJsonRpcPacketSerializer _wrappedSerializer;

        public FlipperJsonRpcPacketSerializer(ILogger<FlipperJsonRpcPacketSerializer> logger, IJsonRpcPacketFactory packetFactory, IJsonRpcPacketSerializer wrappedSerializer)
        {
            _logger = logger;
            _packetFactory = packetFactory;
            _wrappedSerializer = wrappedSerializer;
        }

        public IJsonRpcPacket Deserialize(string reqJson)
        {
            return new Deflipperifyer(_wrappedSerializer.Deserialize(reqJson));
        }

        IJsonRpcPacket FlipperifyPacket(IJsonRpcPacket req)
        {
            var params_ = req.Payload;

            switch (req.Kind)
            {
                case JsonRpcPacketKind.Request:
                    // Enum.Parse throws if Method does not name a ClientApiRequestEnum member, so
                    // only known request methods can be serialized.
                    return this._packetFactory.CreateRequest(req.Id, Enum.Parse<ClientApiRequestEnum>(req.Method), params_);
                case JsonRpcPacketKind.Notification:
                    // The method is wrapped in quotes so that FromJson receives a JSON string
                    // literal rather than a bare name.
                    return this._packetFactory.CreateNotification(ClientApiNotification.FromJson('"' + req.Method + '"'), params_);
                case JsonRpcPacketKind.Response:
                    // Because req is itself a Response, CreateResponse keeps req.Method unchanged
                    // instead of parsing it as a request enum.
                    return this._packetFactory.CreateResponse(req, params_);
                case JsonRpcPacketKind.Error:
                    // Error packets are passed through without being rebuilt.
                    return req;
                default:
                    throw new System.ApplicationException("Never here");
            }
        }

        public string Serialize(IJsonRpcPacket req)
        {
            return _wrappedSerializer.Serialize(FlipperifyPacket(req));
        }

        /// <summary>
        /// Target type for request params. The "values" property carries the actual arguments and
        /// "version" carries a version string.
        /// </summary>
        class FlipperRequestParams
        {
            public JToken values { get; set; }
            public string version { get; set; }
        }

        class Deflipperifyer : IJsonRpcPacket
        {
            readonly FlipperRequestParams _flipperRequestParams;

            public Deflipperifyer(IJsonRpcPacket wrappedPacket)
            {
                WrappedPacket = wrappedPacket;
                // Only request payloads are read as FlipperRequestParams. Every other kind gets
                // null, so its Version is null and its payload is used as it is.
                _flipperRequestParams = wrappedPacket.Kind == JsonRpcPacketKind.Request ? wrappedPacket.Payload.ToObject<FlipperRequestParams>() : null;
                Version = _flipperRequestParams?.version;
                var param = _flipperRequestParams?.values ?? wrappedPacket.Payload;
                // Non-array payloads are wrapped in a one-element array. For example, a request
                // params {"values":{"a":1},"version":"2"} gives Version "2" and Payload [{"a":1}].
                // A response result of 5 gives Payload [5].
                Payload = param is JArray ? param : new JArray(param);
            }

            /// <summary>
            /// Kind, Id, Error, Method and ToString all read from this wrapped packet. Only Payload
            /// and Version are rewritten.
            /// </summary>
            public IJsonRpcPacket WrappedPacket { get; }
            public string Version { get; }
            public JsonRpcPacketKind Kind => WrappedPacket.Kind;
            public JValue Id => WrappedPacket.Id;
            public IJsonRpcError Error => WrappedPacket.Error;
            public string Method => WrappedPacket.Method;
            public JToken Payload { get; }

            public override string ToString()
            {
                return WrappedPacket.ToString();
            }
        }
    }
}
