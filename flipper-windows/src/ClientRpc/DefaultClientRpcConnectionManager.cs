/*
 * Keeps the list of live client connections and sends notifications to all of them. Adding and
 * removing take a lock. Removal rebuilds the bag without the given connection, because
 * ConcurrentBag cannot remove a specific item. A broadcast sends to every connection currently in
 * the bag and completes when all of those sends complete.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.ClientRpc;

internal class DefaultClientRpcConnectionManager : IClientRpcConnectionManager
{
    private readonly object _connectionsLock = new();
    private ConcurrentBag<IClientRpcConnection> _connections = new();
    public int Count => _connections.Count;

    public void AddConnection(IClientRpcConnection connection)
    {
        lock (_connectionsLock)
        {
            _connections.Add(connection);
        }
    }

    public void RemoveConnection(IClientRpcConnection connection)
    {
        lock (_connectionsLock)
        {
            // The comparison is by reference, so every copy of the same connection in the bag is
            // dropped.
            _connections = new ConcurrentBag<IClientRpcConnection>(_connections.Where(c => c != connection));
        }
    }

    public Task BroadcastAsync(ClientApiNotificationEnum method, JToken token = null)
    {
        // ToList starts every send before WhenAll waits on them. If any send fails, the returned
        // task is faulted.
        return Task.WhenAll(_connections.Select(c => c.SendNotificationAsync(method, token)).ToList());
    }
}
