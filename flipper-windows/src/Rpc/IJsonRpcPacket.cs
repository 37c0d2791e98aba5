/*
 * Read-only packet view that the serializers, factories and inspectors pass between one another.
 */
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Rpc
{
    public interface IJsonRpcPacket
    {
        JsonRpcPacketKind Kind { get; }
        JValue Id { get; }
        string Method { get; }
        JToken Payload { get; }
        IJsonRpcError Error { get; }
    }
}
