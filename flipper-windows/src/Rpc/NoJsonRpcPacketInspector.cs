/*
 * Inspector whose receive and transmit hooks do nothing, so no packet is logged.
 */
namespace Com.Lego.Flipper.Windows.Rpc
{
    class NoJsonRpcPacketInspector : IJsonRpcPacketInspector
    {
        public void InspectRx(IJsonRpcPacket packet)
        {
        }

        public void InspectTx(IJsonRpcPacket packet)
        {
        }
    }
}
