/*
 * Tracks client RPC connections and their count, and offers a broadcast that takes the same method
 * and optional payload as SendNotificationAsync.
 */
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.ClientRpc
{
    public interface IClientRpcConnectionManager
    {
        int Count
        {
            get;
        }

        void AddConnection(IClientRpcConnection connection);
        void RemoveConnection(IClientRpcConnection connection);

        Task BroadcastAsync(ClientApiNotificationEnum method, JToken? token = null);
    }
}
