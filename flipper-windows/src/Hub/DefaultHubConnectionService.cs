/*
 * Keeps the active hub connections keyed by device id and tells observers when a hub connects,
 * fails to connect, disconnects or sends data. ConnectToHubAsync builds a connection through the
 * factory and wraps it so that incoming messages route back through HandleMessageFromHub. It
 * records the wrapper when the connect succeeds. Start runs a loop every second that drops
 * connections reporting themselves disconnected, notifies observers of each one, and pauses the
 * scanner while any hub stays connected.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Hub;

internal class DefaultHubConnectionService : IHubConnectionService
{
    private enum State
    {
        Disconnected,
        Idle,
        Connecting,
            
        Connected,
    }

    private readonly ILogger _logger;
    private readonly IObserverableHelper<IHubConnectionServiceObserver> _observers;
    private readonly IHubConnectionFactory _connectionFactory;
    private readonly IHubScannerService _scannerService;
        
    /// <summary>
    /// Read and written both by request methods and by the background loop in Start, so it is a
    /// concurrent dictionary keyed by device id.
    /// </summary>
    private readonly ConcurrentDictionary<string, HubActiveConnection> _activeConnections = new();
    private readonly StateHelper<State> _state;

    public DefaultHubConnectionService(ILogger<DefaultHubConnectionService> logger, IHubConnectionFactory connectionFactory, IObserverableHelperFactory observerableHelperFactory, IHubScannerService scannerService)
    {
        _logger = logger;
        _connectionFactory = connectionFactory;
        _scannerService = scannerService;
        _observers = observerableHelperFactory.Create<DefaultHubConnectionService, IHubConnectionServiceObserver>();
        _state = new StateHelper<State>(logger, State.Disconnected, () => "DefaultHubConnectionService");
    }

    /// <summary>
    /// Returns a snapshot array, so callers can enumerate it while connections come and go.
    /// </summary>
    public IEnumerable<IDeviceFound> ActiveConnections => _activeConnections.Values.Select(c => c.Info).ToArray();

    public void Start()
    {
        TaskHelper.RunWithMonitoring(async () =>
        {
            while (true)
            {
                // Disconnected entries are collected into a list first, then each is removed and
                // reported by its id. Detecting the disconnect is left to the connection itself.
                foreach (var conn in _activeConnections.Values.Where(c => c.IsDisconnected).ToList())
                {
                    _activeConnections.TryRemove(conn.Info.Id, out _);

                    _observers?.Notify(o => o.OnDeviceDisconnectedAsync(new RpcNotifyHubDisconnectedParams(){Id = conn.Info.Id}));
                }

                // Pausing the scanner while any hub is connected limits which discoveries reach
                // observers; the scanner still forwards USB devices while paused.
                _scannerService.IsPaused = _activeConnections.Any();
                    
                await Task.Delay(1000);
            }
        }).ConfigureAwait(false);
    }

    public async Task<bool> ConnectToHubAsync(RpcRequestHubConnectParams connectParams)
    {
        var deviceInfo = connectParams.Device;
            
        _logger.LogInformation($"Connect to {deviceInfo.Id}");

        if (_activeConnections.Any())
        {
            _logger.LogInformation($"Already connected to ${_activeConnections.Count} hubs");
        }

        var connection = _connectionFactory.CreateConnection(deviceInfo.Id, deviceInfo.Type);
        var activeConnection = new HubActiveConnection(_logger, deviceInfo, connection, HandleMessageFromHub);

        // If the id is already in the dictionary, the new wrapper is never connected and success
        // is assumed. TryAdd then fails and that fresh wrapper is disconnected, yet observers
        // still get a connected notice and true is returned.
        var success = _activeConnections.ContainsKey(deviceInfo.Id);
            
        if (!success)
        {
            // The wrapper is given a 15-second timeout for the connect attempt.
            success = await activeConnection.ConnectAsync(TimeSpan.FromSeconds(15), connectParams);
        }

        if (success)
        {
            // TryAdd also covers another call that added the same id after the earlier check; the
            // wrapper that loses is disconnected.
            if (!_activeConnections.TryAdd(deviceInfo.Id, activeConnection)) activeConnection.Disconnect();
                
            _observers?.Notify(o => o.OnDeviceConnectedAsync(new RpcNotifyHubConnectedParams(){Id=deviceInfo.Id}));
                
            return true;
        }
        else
        {
            _observers?.Notify(o=>o.OnDeviceConnectFailedAsync());

            return false;
        }
    }

    /// <summary>
    /// The entry is not removed here. Removal and the disconnected notice come from the Start loop
    /// once the connection reports IsDisconnected.
    /// </summary>
    public void DisconnectFromHub(string deviceId)
    {
        _logger.LogInformation($"Disconnect from {deviceId}");
            
        if (_activeConnections.TryGetValue(deviceId, out var conn))
        {
            conn.Disconnect();
        }
        else
        {
            _logger.LogWarning($"Trying to disconnect unknown device {deviceId}");
        }
    }

    public void DisconnectFromAllHubs()
    {
        // Keys are copied first, so the loop works on a fixed list.
        _activeConnections.Keys.ToList().ForEach(k => { DisconnectFromHub(k); });
    }

    /// <summary>
    /// A message for an id that has already been removed is dropped without notifying anyone. The
    /// returned task is always already completed.
    /// </summary>
    private Task HandleMessageFromHub(string deviceId, byte[] data)
    {
        // Check if still active
        if (_activeConnections.TryGetValue(deviceId, out var conn))
        {
            _observers.Notify(o => o.OnMessageReceivedAsync(deviceId, data));
        }

        return Task.CompletedTask;
    }

    public Task SendMessageToHubAsync(string hubId, byte[] payload)
    {
        if (_activeConnections.TryGetValue(hubId, out var conn))
        {
            return conn.SendAsync(payload);
        }
        else
        {
            // The caller gets this exception synchronously, not as a faulted task.
            throw new HubSendFailedException("Device not connected", hubId: hubId);
        }
    }

    public void AddObserver(IHubConnectionServiceObserver observer)
    {
        _observers.Add(observer);
    }
}
