/*
 * Single entry point that takes one incoming request packet together with the connection it
 * arrived on.
 */
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.Rpc;

namespace Com.Lego.Flipper.Windows.ClientRpc
{
    internal interface IClientRpcRequestHandler
    {
        Task HandleRequestAsync(IClientRpcConnection connection, IJsonRpcPacket req);
    }
}
