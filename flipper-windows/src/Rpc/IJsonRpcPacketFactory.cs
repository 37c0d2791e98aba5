/*
 * Abstractions for JSON-RPC packets. The factory builds one packet of a given kind, the
 * serializers turn packets to and from JSON text in two wire forms, and an inspector sees each
 * packet received and sent.
 */
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Rpc
{
    public enum JsonRpcPacketKind
    {
        Request,
        Notification,
        Response,
        Error,
    }

    public interface IJsonRpcError
    {
        int Code { get; }
        string Message { get; }
    }

    internal interface IJsonRpcPacketFactory
    {
        /// <summary>
        /// The error is optional and defaults to null; the id is a JValue, so number and string ids
        /// both fit.
        /// </summary>
        IJsonRpcPacket Create(JsonRpcPacketKind kind, JValue id, string method, JToken payload, IJsonRpcError error = null);
        IJsonRpcError CreateError(int code, string message);
    }

    internal interface IJsonRpcPacketSerializer
    {
        IJsonRpcPacket Deserialize(string reqJson);
        string Serialize(IJsonRpcPacket packet);
    }

    // The web app's dialect of JSON-RPC 2.0 (request params as {"values", "version"})
    internal interface IFlipperJsonRpcPacketSerializer : IJsonRpcPacketSerializer
    {
    }

    // JSON-RPC with one-letter member names
    internal interface IJsonRpcMicroPacketSerializer : IJsonRpcPacketSerializer
    {
    }

    internal interface IJsonRpcPacketInspector
    {
        void InspectRx(IJsonRpcPacket packet);
        void InspectTx(IJsonRpcPacket packet);
    }
}
