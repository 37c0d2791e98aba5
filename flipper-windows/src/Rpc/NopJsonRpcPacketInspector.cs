using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Rpc
{
    /// <summary>
    /// Inspector that ignores every packet in both directions; InspectRx and InspectTx have empty
    /// bodies.
    /// </summary>
    class NopJsonRpcPacketInspector : IJsonRpcPacketInspector
    {
        public void InspectRx(IJsonRpcPacket packet)
        {
        }

        public void InspectTx(IJsonRpcPacket packet)
        {
        }
    }
}
