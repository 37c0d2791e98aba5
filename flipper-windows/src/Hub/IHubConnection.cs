/*
 * Contracts for finding and talking to hubs. Bus scanners report found devices to the scanner
 * service, which observes them and passes devices on to its own observers. The connection service
 * opens connections built by the factory for a device id and a bus type, and tells its observers
 * about connects, failed connects, disconnects and received messages.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Hub;

public interface IHubConnection
{
    bool IsDisconnected { get; }
    Task<bool> ConnectAsync(RpcRequestHubConnectParams parameters);
    void Disconnect();
    /// <summary>
    /// Sends the len bytes of data starting at offset.
    /// </summary>
    Task SendAsync(byte[] data, int offset, int len);

    // The next message from the hub, or null when none came within the timeout
    Task<byte[]> RecvAsync(TimeSpan timeout);
}

public interface IHubConnectionFactory
{
    /// <summary>
    /// A connection is made for one device id over one bus type.
    /// </summary>
    IHubConnection CreateConnection(string deviceId, HubConnectionTypeEnum type);
}

public interface IHubConnectionService
{
    IEnumerable<IDeviceFound> ActiveConnections { get; }
    void Start();
    Task<bool> ConnectToHubAsync(RpcRequestHubConnectParams connectParams);
    void DisconnectFromHub(string deviceId);
    void DisconnectFromAllHubs();
    Task SendMessageToHubAsync(string hubId, byte[] payload);
    void AddObserver(IHubConnectionServiceObserver observer);
}

public interface IHubConnectionServiceObserver
{
    Task OnDeviceConnectedAsync(RpcNotifyHubConnectedParams hub);
    Task OnDeviceConnectFailedAsync();
    Task OnDeviceDisconnectedAsync(RpcNotifyHubDisconnectedParams hub);
    Task OnMessageReceivedAsync(string hubId, byte[] message);
}

public interface IHubBusScannerObserver
{
    void OnDeviceDiscovered(IDeviceFound device);
    /// <summary>
    /// Names the bus whose scan failed.
    /// </summary>
    void OnScanFailed(HubConnectionTypeEnum type);
}

public interface IHubBusScanner
{
    HubConnectionTypeEnum ConnectionType { get; }
    void StartScan(RpcRequestHubStartScanParams parameters);
    void StopScan();
    void AddObserver(IHubBusScannerObserver observer);
}

public interface IHubScannerServiceObserver
{
    Task OnDeviceDiscoveredAsync(IDeviceFound device);
    Task OnScanningStoppedAsync(RpcNotifyHubScanningStoppedParams scanningstopped);
}

// Gathers what the bus scanners find (it observes them) and passes it on to its own observers
public interface IHubScannerService : IHubBusScannerObserver
{
    // While paused (a hub is connected), only USB devices are passed on
    bool IsPaused { get; set; }
    /// <summary>
    /// Scanning is enabled and disabled per bus type, each bus with its own scan parameters.
    /// </summary>
    void EnableBus(HubConnectionTypeEnum type, RpcRequestHubStartScanParams parameters);
    void DisableBus(HubConnectionTypeEnum type);
    void AddObserver(IHubScannerServiceObserver observer);
}

public interface IBluetoothDeviceWatcher : IBluetoothDeviceObservable
{
    void Start();
}

public interface IBluetoothDeviceHelper
{
    /// <summary>
    /// Builds devices from the Windows device enumeration's DeviceInformation and its updates.
    /// </summary>
    IDeviceFound CreateDevice(global::Windows.Devices.Enumeration.DeviceInformation info);
    Btc CreateBtc(global::Windows.Devices.Enumeration.DeviceInformationUpdate update);
    IDeviceFound Overlay(IDeviceFound existing, IDeviceFound added);
    void OverlayBtc(IDeviceFound existing, Btc addedBtc);
}
