/*
 * Describes one client JSON-RPC connection that handlers use to answer a request packet, report an
 * error for it, or push a notification.
 */
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Rpc;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.ClientRpc
{
    /// <summary>
    /// Signature shared by every subsystem handler entry; it receives the connection to reply on
    /// along with the incoming packet.
    /// </summary>
    internal delegate Task ClientRpcRequestDelegate(IClientRpcConnection connection, IJsonRpcPacket req);

    public interface IClientRpcConnection
    {
        Task Run();

        Task SendResponseAsync(IJsonRpcPacket request, JToken? token = null);
        Task SendNotificationAsync(ClientApiNotificationEnum method, JToken? token = null);
        Task SendErrorAsync(IJsonRpcPacket request, string message, params JToken[] parms);
    }
}
