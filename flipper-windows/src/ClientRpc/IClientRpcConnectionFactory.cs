/*
 * Wraps an accepted WebSocket in a client RPC connection.
 */
using System.Net.WebSockets;

namespace Com.Lego.Flipper.Windows.ClientRpc
{
    internal interface IClientRpcConnectionFactory
    {
        IClientRpcConnection CreateConnection(WebSocket socket);
    }
}
